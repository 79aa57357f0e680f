// Hints in Level 6. The scene's timer makes the boy or pet 0 play Hint 5 s in and the bulb
// shows over it, clickable once flashing; StartShowingBulb holds the boy with the exclamation
// mark; moving or selecting hides the hint. The hand bobs over a character once, or in place.
using UnityEngine;
using Xunit;

public class HintTests : Level6Test
{
    /// <summary>
    /// The hint object belongs to the boy, but it is also shown over pets.
    /// </summary>
    HintController Hint => Boy.hint;
    /// <summary>
    /// Reads activeSelf, the hint object's own flag, whatever its parents' state.
    /// </summary>
    bool HintShown => Hint.gameObject.activeSelf;
    /// <summary>
    /// Clickability is read from the hint's collider being enabled.
    /// </summary>
    bool Clickable => Hint.GetComponent<Collider2D>().enabled;

    [Fact]
    public void SceneTimerShowsTheBulbOverPet0WhileTheBoyIsSelected()
    {
        StartLevel6(true);
        RunUntil(() => ClipOf(Pet(0)) == "PetHint");
        // Time.time between 5 and 5.1 s ties the pet's hint clip to the scene timer's 5 s.
        Assert.InRange(Time.time, 5, 5.1f);
        // The bulb is not shown in the frame the clip starts, only some frames later.
        Assert.False(HintShown);
        RunUntil(() => HintShown);
        Assert.Equal(9, Frame(Pet(0).GetComponent<Animator>(), 17));
        // One more frame lets the bulb take its place, 0.4 right of the pet (0.1 for the boy).
        Host.Step();
        Assert.Equal(Pet(0).charaPosition + 0.4f, Hint.transform.position.x, 3);
        // Right after appearing, the bulb does not take clicks; after 1 s over a pet it does.
        Assert.False(Clickable);
        Run(1);
        Assert.True(Clickable);
    }

    [Fact]
    public void SceneTimerShowsTheBulbOverTheBoyWhileAPetIsSelected()
    {
        StartLevel6(true);
        ClickPet(Pet(0));
        float x = Boy.transform.position.x;
        RunUntil(() => HintShown);
        Assert.Equal(12, Frame(Boy.GetComponent<Animator>(), 33));
        // While hinting, the boy sits 1.51 left of where he stood, and he returns to that x once
        // idle again.
        Assert.Equal(x - 1.51f, Boy.transform.position.x, 3);
        Host.Step();
        Assert.Equal(Boy.charaPosition + 0.1f, Hint.transform.position.x, 3);
        Run(1.3f);
        // Over the boy, the bulb becomes clickable between 1.3 and 1.5 s.
        Assert.False(Clickable);
        Run(0.2f);
        Assert.True(Clickable);
        RunUntil(() => Boy.IsIdle());
        Assert.Equal(x, Boy.transform.position.x, 3);
    }

    [Fact]
    public void BulbHoldsTheBoyWithTheExclamationMark()
    {
        StartLevel6();
        Boy.StartShowingBulb();
        Host.Step();
        // StartShowingBulb stops the boy's animator while the hint plays its Single state.
        Assert.False(Boy.GetComponent<Animator>().enabled);
        Assert.True(Hint.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Single"));
        Run(1.5f);
        // At 1.5 s the boy moves again but the bulb is still shown, and it is gone by 2.3 s.
        Assert.True(Boy.GetComponent<Animator>().enabled);
        Assert.True(HintShown);
        Run(0.8f);
        Assert.False(HintShown);
    }

    [Theory]
    [InlineData("select the pet")]
    [InlineData("select the boy")]
    [InlineData("move the boy")]
    public void HintHidesWhenItsCharacterIsSelectedOrMoves(string action)
    {
        StartLevel6(true);
        if (action == "select the boy") ClickPet(Pet(0));
        if (action == "move the boy") Boy.StartShowingBulb();
        // Each case first waits until the hint is up and both characters are idle, so every action
        // starts from the same settled state.
        RunUntil(() => HintShown && Boy.IsIdle() && Pet(0).IsIdle());
        if (action == "select the pet") ClickPet(Pet(0));
        else if (action == "select the boy") ClickBoy();
        else ClickFloor(0);
        // Click runs one frame, so the hint must already be hidden one frame after the action.
        Assert.False(HintShown);
    }

    [Fact]
    public void HandBobsOverASelectedPetOnceThenHides()
    {
        StartLevel6();
        ClickPet(Pet(0));
        Run(0.5f);
        Assert.True(Boy.hand.gameObject.activeSelf);
        // The hand bobs 0.1 left of the selected pet.
        Assert.Equal(Pet(0).charaPosition - 0.1f, Boy.hand.transform.position.x, 3);
        Run(0.6f);
        // By 1.1 s after the selection, the hand has hidden itself.
        Assert.False(Boy.hand.gameObject.activeSelf);
    }

    [Fact]
    public void ShownHandBobsInPlaceUntilHidden()
    {
        StartLevel6();
        HandController hand = Boy.hand;
        hand.gameObject.SetActive(true);
        // The hand is activated and placed at (0, 2) by hand, so Show bobs it from a known point.
        hand.transform.position = new Vector3(0, 2, 0);
        hand.Show();
        Run(3.2f);
        Assert.True(hand.gameObject.activeSelf);
        Assert.Equal(0, hand.transform.position.x);
        // After 3.2 s, the hand is still shown, has kept its x, and sits between 1.85 and 1.95,
        // just below where it started.
        Assert.InRange(hand.transform.position.y, 1.85f, 1.95f);
    }

    [Fact]
    public void HandFollowsTheCamera()
    {
        StartLevel6();
        HandController hand = Boy.hand;
        hand.gameObject.SetActive(true);
        hand.FollowCamera();
        ClickFloor(8);
        Run(5);
        float camera = Camera.main.transform.position.x;
        // A camera past 1 proves the walk to 8 moved it, so matching x shows the hand followed.
        Assert.True(camera > 1);
        Assert.Equal(camera, hand.transform.position.x, 3);
    }
}
