// Blend modes. BlendModeEffect swaps in the material for its object type and render
// mode, carrying texture and tint, and puts back the grab material when disabled.
using BlendModes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;
using RenderMode = BlendModes.RenderMode;

public class BlendModeTests : GameTest
{
    [Fact]
    public void LanternGlowAdoptsItsTextureAndGetsTheGrabMaterialBackWhenDisabled()
    {
        Start("Level2");
        SpriteRenderer glow = Find<SpriteRenderer>("lantern glow");
        // Once the scene has started, the glow uses the built-in Normal material and the effect
        // holds the sprite's texture.
        Assert.Equal("BlendModes/SpriteDefault/BuiltIn/Normal", glow.sharedMaterial.name);
        Assert.Same(glow.sprite.texture, glow.GetComponent<BlendModeEffect>().Texture);

        // Disabling the object swaps in the grab material, which keeps the sprite's texture.
        glow.gameObject.SetActive(false);
        Assert.Equal("BlendModes/SpriteDefault/Grab/Normal", glow.sharedMaterial.name);
        Assert.Same(glow.sprite.texture, glow.sharedMaterial.mainTexture);
    }

    [Theory]
    [InlineData("SpriteDefault")]
    [InlineData("MeshDefault")]
    [InlineData("ParticleDefault")]
    [InlineData("UIDefault")]
    [InlineData("UIDefaultFont")]
    [InlineData("Unknown")]
    public void EachObjectTypeGetsItsOwnMaterialWithTextureAndTint(string type)
    {
        GameObject go = Obj(type);
        // Unknown gets no renderer or graphic, so the effect finds no material and stays on
        // BuiltIn even though Grab is asked for.
        if (type == "SpriteDefault") go.Art();
        if (type == "MeshDefault") go.Add<MeshRenderer>();
        if (type == "ParticleDefault") { go.Add<ParticleSystem>(); go.Add<Renderer>(); }
        if (type == "UIDefault") go.Add<MaskableGraphic>();
        if (type == "UIDefaultFont") go.Add<Text>();
        BlendModeEffect effect = go.Add<BlendModeEffect>();
        var texture = new Texture2D(8, 8);
        var tint = new Color(1, 0.5f, 0, 1);
        effect.Texture = texture;
        effect.TintColor = tint;
        // Texture and tint are set before the render mode, so the Grab material is expected to
        // carry them over.
        effect.RenderMode = RenderMode.Grab;

        Assert.Equal(type == "Unknown" ? null : "BlendModes/" + type + "/Grab/Normal", effect.Material?.name);
        Assert.Equal(type == "Unknown" ? RenderMode.BuiltIn : RenderMode.Grab, effect.RenderMode);
        // Only the mesh and particle materials are checked for the texture and the tint.
        if (type == "MeshDefault" || type == "ParticleDefault")
            Assert.Equal((texture, tint), (effect.Material.mainTexture, effect.Material.color));
    }
}
