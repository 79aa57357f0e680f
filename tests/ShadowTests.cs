// Shadows and shader feeds, in Level 4. PlayerShadowBehavior follows and mirrors the
// boy and picks the shadow sprite for his clip and frame; CombineTexture feeds the wall material
// the sprite's texture, position ratios, flip and the boy's frame offset, or clears it out of range.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ShadowTests : GameTest
{
    /// <summary>
    /// The cast succeeds only while Level4 is loaded.
    /// </summary>
    Material Wall => ((LevelManagerLevel4)Game.levelManager).material;

    // Runs frames until the boy is idle again, checking each one.
    void EachFrame(System.Action check)
    {
        // The do-while steps at least one frame, so a check still runs when the boy is already
        // idle.
        do { Host.Step(); check(); } while (!Boy.IsIdle());
    }

    [Fact]
    public void WallShowsTheBoyOnlyInRangeWithHisTextureSpotFrameAndFlip()
    {
        Start("Level4");
        // Waiting past 1 s keeps the boy's idle state at the very start from ending the wait
        // early.
        RunUntil(() => Boy.IsIdle() && Time.time > 1);
        Assert.Null(Wall.GetTexture("_BlendTex2"));
        Assert.Equal(0, Wall.GetFloat("_Tex2Enabled"));
        // The wall's ratios are fixed at 2089/572 and 1557/540.
        Assert.Equal(2089 / 572f, Wall.GetFloat("_XRatio2"));
        Assert.Equal(1557 / 540f, Wall.GetFloat("_YRatio2"));

        Click(2, -6.8f);
        EachFrame(() =>
        {
            // Left of x = -2.5 the boy is out of range, so those frames are skipped.
            if (Boy.charaPosition < -2.5f) return;
            Assert.Equal(1, Wall.GetFloat("_Tex2Enabled"));
            Assert.Same(Boy.GetComponent<SpriteRenderer>().sprite.texture, Wall.GetTexture("_BlendTex2"));
            // World position scaled by 100/572; for example x = 2 gives 200/572 ≈ 0.3497.
            Assert.Equal(Boy.transform.position.x * 100 / 572, Wall.GetFloat("_XPOS2"), 4);
            Assert.Equal(Boy.transform.position.y * 100 / 540, Wall.GetFloat("_YPOS2"), 4);
            Assert.Equal(Boy.GetImgOffset(out _, out _, out _) / 5.72f, Wall.GetFloat("_Offset"), 4);
        });
        // After the walk the shadow sprite's texture feeds _BlendTex3, which is enabled.
        Assert.Same(Find<SpriteRenderer>("player shadow").sprite.texture, Wall.GetTexture("_BlendTex3"));
        Assert.Equal(1, Wall.GetFloat("_Tex3Enabled"));

        Click(0, -6.8f);
        Host.Step();
        // Walking left sets _Flip to 1, and walking right sets it to -1.
        Assert.Equal(1, Wall.GetFloat("_Flip"));
        Click(6, -6.8f);
        Host.Step();
        Assert.Equal(-1, Wall.GetFloat("_Flip"));
    }

    [Fact]
    public void ShadowFollowsMirrorsAndTakesTheSpriteForEachFrame()
    {
        Start("Level4");
        PlayerShadowBehavior shadow = Find<PlayerShadowBehavior>("player shadow");
        var seen = new HashSet<string>();
        void Check()
        {
            Boy.GetImgOffset(out string clip, out int frame, out int type);
            // The shadow sprite is chosen by clip, indexed by frame; w2i uses its sprites only
            // when type is 7, and any other case falls back to iSprite.
            Sprite expected = clip == "w" ? shadow.wSprites[frame] : clip == "i2w" ? shadow.i2wSprites[frame]
                : clip == "w2i" && type == 7 ? shadow.w2iSprites[frame] : clip == "ss" ? shadow.ssSprites[frame] : shadow.iSprite;
            Assert.Same(expected, shadow.GetComponent<SpriteRenderer>().sprite);
            // The shadow sits 0.07 left of the boy when he faces right and 0.01 right of him when
            // he faces left, 1.6 above his height, and is mirrored with him.
            Assert.Equal(Boy.charaPosition + (Boy.IsFacingRight() ? -0.07f : 0.01f), shadow.transform.position.x, 3);
            Assert.Equal(Boy.charaHeight + 1.6f, shadow.transform.position.y, 3);
            Assert.Equal(Boy.IsFacingRight(), shadow.transform.localScale.x > 0);
            // The recorded key is the clip name, with the type appended when it is zero or more,
            // as in "w2i7".
            seen.Add(clip + (type >= 0 ? type.ToString() : ""));
        }
        EachFrame(Check);
        // Walks 4.1 right, then 0.8 left; all five keys must have been seen across the three
        // waits.
        Click(Boy.charaPosition + 4.1f, -6.8f);
        EachFrame(Check);
        Click(Boy.charaPosition - 0.8f, -6.8f);
        EachFrame(Check);
        Assert.Superset(new HashSet<string> { "i", "i2w", "w", "w2i7", "ss" }, seen);
    }
}
