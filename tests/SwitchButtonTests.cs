// The switch button in Level 6. A click shrinks the front button and 0.1 s later hands
// control to the next selectable pet or the boy; it does nothing while the other side is
// unavailable or the appear animation plays, and it stays put on screen as the camera moves.
using UnityEngine;
using Xunit;

public class SwitchButtonTests : Level6Test
{
    SwitchButtonController Button => Game.switchButtonController;
    /// <summary>
    /// Returns the sprite a button is currently showing, which tells which character its face
    /// stands for.
    /// </summary>
    Sprite Face(SwitchButton button) => button.GetComponent<SpriteRenderer>().sprite;
    void ClickButton() => ClickOn(Button.GetComponent<Collider2D>());

    [Fact]
    public void ButtonHandsControlToThePetAndBack()
    {
        StartLevel6();
        ClickButton();
        // Right after the click the front button is scaled to 0.9 while the boy (-1) is still
        // selected, because the hand-over waits 0.1 s.
        Assert.Equal(0.9f, Button.frontButton.transform.localScale.x, 3);
        Assert.Equal(-1, Game.GetSelectedPet());
        Run(0.1f);
        // Once 0.1 s has passed, pet 0 is selected and the front button is back at scale 1. The
        // front face shows the pet and the back face shows the boy, and the click sound is
        // playing.
        Assert.Equal(0, Game.GetSelectedPet());
        Assert.Equal(1, Button.frontButton.transform.localScale.x);
        Assert.Same(Button.frontButton.petTex, Face(Button.frontButton));
        Assert.Same(Button.backButton.boyTex, Face(Button.backButton));
        Assert.Same(Button.clickSFX, Button.GetComponent<AudioSource>().clip);
        Assert.True(Button.GetComponent<AudioSource>().isPlaying);

        // A second click hands control back to the boy, and the front button shows the boy's face
        // again.
        ClickButton();
        Run(0.1f);
        Assert.Equal(-1, Game.GetSelectedPet());
        Assert.Same(Button.frontButton.boyTex, Face(Button.frontButton));
    }

    [Fact]
    public void SwitchingPassesOverAPetThatCannotBeSelected()
    {
        StartLevel6();
        ClickPet(Pet(0));
        ClickChair();
        // Once pet 0 is in the chair its charaLayer becomes 1. From then on each switch passes
        // over it and lands back on the boy, who is -1.
        RunUntil(() => Pet(0).charaLayer == 1);
        Run(0.1f);
        ClickButton();
        Run(0.1f);
        Assert.Equal(-1, Game.GetSelectedPet());
        ClickButton();
        Run(0.1f);
        Assert.Equal(-1, Game.GetSelectedPet());
    }

    [Fact]
    public void SwitchingWithNoOneSelectableLeavesNoOneSelected()
    {
        StartLevel6();
        ClickPet(Pet(0));
        ClickChair();
        Run(1);
        ClickBoy();
        ClickHandle();
        // With the boy busy at the handle and pet 0 unselectable, a switch has no one to hand to,
        // and -1 is left as the selection.
        RunUntil(() => !Game.playerAvailable && !Pet(0).IsSelectable);
        ClickButton();
        Run(0.1f);
        Assert.Equal(-1, Game.GetSelectedPet());
    }

    [Fact]
    public void ButtonDoesNothingWhileTheBoyIsUnavailable()
    {
        StartLevel6();
        ClickHandle();
        RunUntil(() => !Game.playerAvailable);
        // A direct click can still select pet 0 while the boy is unavailable.
        ClickPet(Pet(0));
        Assert.Equal(0, Game.GetSelectedPet());
        Run(0.5f);
        ClickButton();
        Run(0.1f);
        // The button ignores this click completely: it does not shrink, no sound plays, and the
        // selection stays on pet 0.
        Assert.Equal(1, Button.frontButton.transform.localScale.x);
        Assert.False(Button.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0, Game.GetSelectedPet());
    }

    [Fact]
    public void AppearAnimationShowsTheEffectWithItsSoundAndHoldsTheButton()
    {
        StartLevel6();
        Game.PlaySwitchButtonAppearAnimation();
        Run(1.3f);
        // At 1.3 s into the appear animation both effect objects are active and the effect sound
        // is playing. Clicks during the animation change nothing.
        Assert.True(Button.frontButton.effect.activeSelf && Button.backButton.effect.activeSelf);
        Assert.Same(Button.effectSFX, Button.GetComponent<AudioSource>().clip);
        Assert.True(Button.GetComponent<AudioSource>().isPlaying);
        ClickButton();
        Run(0.1f);
        Assert.Equal(-1, Game.GetSelectedPet());

        Run(1.2f);
        // By 2.5 s the front effect has been destroyed, which Unity's overloaded == reports as
        // null. The back button rests at scale 0.82, and clicks switch again.
        Assert.True(Button.frontButton.effect == null);
        Assert.Equal(0.82f, Button.backButton.transform.localScale.x, 3);
        ClickButton();
        Run(0.1f);
        Assert.Equal(0, Game.GetSelectedPet());
    }

    [Fact]
    public void ButtonStaysInPlaceOnScreenAsTheCameraMoves()
    {
        StartLevel6();
        ClickFloor(8);
        Run(5);
        float camera = Camera.main.transform.position.x;
        Assert.True(camera > 1);
        // The camera has followed the boy past x 1, yet the button keeps a fixed offset of 10.78
        // from the camera's x.
        Assert.Equal(10.78f, Button.transform.position.x - camera, 3);
    }
}
