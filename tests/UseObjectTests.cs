// Using an object: a click on a ClickHandler walks the boy to it and runs it.
using UnityEngine;
using Xunit;

public class UseObjectTests : GameTest
{
    /// <summary>
    /// This is the y of the Level2 floor, so clicks at this height walk the boy instead of hitting
    /// an object.
    /// </summary>
    const float Floor = -6.8f;

    [Fact]
    public void ClickOnTheStoveWalksTheBoyThereAndOpensIt()
    {
        StartIdle("Level2");
        var stove = Find<ClickHandlerStove>("stove");
        Click(-3, -4.5f);
        Assert.True(Boy.IsMoving());
        RunUntil(() => ClipOf(stove) == "Open");
        // The boy stops 1.8 to the left of the stove click's x, within 0.6 either side (about
        // -4.8), and faces right toward the stove.
        Assert.InRange(Boy.charaPosition, -3 - 1.8f - 0.6f, -3 - 1.8f + 0.6f);
        Assert.True(Boy.IsFacingRight());
        Assert.True(stove.fireSFX.isPlaying);
        Assert.True(stove.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void WithinActiveRangeTheClickIsHandledWithoutWalking()
    {
        StartIdle("Level2");
        var stove = Find<ClickHandlerStove>("stove");
        Click(-3, -4.5f);
        RunUntil(() => stove.fireSFX.isPlaying);
        Run(1);
        // He is already inside the stove's active range, so the second click is handled where he
        // stands. He does not move, and the fire sound stops.
        Click(-3, -4.5f);
        Assert.False(Boy.IsMoving());
        Assert.False(stove.fireSFX.isPlaying);
    }

    [Fact]
    public void InteractiveAnimationRunsTheClickWhenItEnds()
    {
        StartIdle("Level2");
        var rabbit = Find<SpriteRenderer>("rabbit");
        Sprite before = rabbit.sprite;
        Click(1, -3);
        RunUntil(() => ClipOf(Boy) == "InteractiveHandRise");
        // The rabbit's sprite stays the same through InteractiveHandRise and changes only once
        // InteractiveHandRiseFinish plays, so the handler runs when the rising animation ends.
        Assert.Same(before, rabbit.sprite);
        RunUntil(() => ClipOf(Boy) == "InteractiveHandRiseFinish");
        Assert.NotSame(before, rabbit.sprite);
    }

    [Fact]
    public void PopupOpensAfterTheAnimationAndTheNextClickClosesIt()
    {
        StartIdle("Level2");
        // A fresh inactive GameObject is set as the rabbit's popup, so the test can watch it
        // become active.
        GameObject popup = new GameObject("popup");
        popup.SetActive(false);
        Find<ClickHandlerChangeTexture>("rabbit").popup = popup;
        Click(1, -3);
        RunUntil(() => popup.activeSelf);
        Assert.False(Boy.GetComponent<Animator>().enabled);
        // While the popup is open the boy's Animator is disabled. The floor click at x 5 only
        // closes the popup and re-enables the Animator; it does not walk him, so he stays within
        // 0.6 of 0.
        Click(5, Floor);
        Assert.False(popup.activeSelf);
        Assert.True(Boy.GetComponent<Animator>().enabled);
        RunUntil(() => Boy.IsIdle());
        Assert.InRange(Boy.charaPosition, -0.6f, 0.6f);
    }

    [Fact]
    public void LockOnFirstClickIgnoresClicksUntilArrival()
    {
        StartIdle("Level2");
        var stove = Find<ClickHandlerStove>("stove");
        stove.lockOnFirstClick = true;
        Click(-3, -4.5f);
        // With lockOnFirstClick set, control is taken away by the first click. The floor click at
        // x 10 is therefore ignored.
        Assert.False(Game.playerAvailable);
        Click(10, Floor);
        RunUntil(() => stove.fireSFX.isPlaying);
        Assert.True(Game.playerAvailable);
        Assert.True(stove.IsClicked);
        // He still arrives near the stove spot, between -5.4 and -4.2. Control then returns and
        // IsClicked is set.
        Assert.InRange(Boy.charaPosition, -5.4f, -4.2f);
    }

    [Fact]
    public void ResponseImmediatelyRunsAtOnceUntilTheBoyActs()
    {
        StartIdle("Level2");
        var rabbit = Find<ClickHandlerChangeTexture>("rabbit");
        rabbit.responseImmediately = true;
        float start = Boy.charaPosition;
        Click(1, -3);
        // With responseImmediately set, the hand animation starts during the click itself and the
        // boy does not move.
        Assert.Equal("InteractiveHandRise", ClipOf(Boy));
        Assert.Equal(start, Boy.charaPosition);
        Host.Step();
        // The flag reads false again after a single step.
        Assert.False(rabbit.responseImmediately);
    }

    [Fact]
    public void AttractPlayerMakesTheBoyLookAtIt()
    {
        StartIdle("Level2");
        var stove = Find<ClickHandlerStove>("stove");
        stove.responseImmediately = true;
        stove.attractPlayer = true;
        Click(-3, -4.5f);
        // With responseImmediately set, the fire starts during the click. Because attractPlayer is
        // also set, the boy then plays LookSide.
        Assert.True(stove.fireSFX.isPlaying);
        RunUntil(() => ClipOf(Boy) == "LookSide");
    }

    [Fact]
    public void TwinIsClickedWithItAndFixedPositionPlacesTheBoy()
    {
        StartIdle("Level2");
        var rabbit = Find<ClickHandlerChangeTexture>("rabbit");
        var cat = Find<SpriteRenderer>("cat");
        Sprite catBefore = cat.sprite;
        rabbit.twin = cat.GetComponent<ClickHandlerChangeTexture>();
        rabbit.isFixed = true;
        rabbit.leftFixedPos = 2.5f;
        Click(1, -3);
        // Making the cat the rabbit's twin means that clicking the rabbit also changes the cat's
        // sprite.
        RunUntil(() => cat.sprite != catBefore);
        // isFixed with leftFixedPos 2.5 puts the boy at exactly local x 2.5.
        Assert.Equal(2.5f, Boy.transform.localPosition.x);
    }

    [Fact]
    public void CallLevelMangerCallsTheLevelsMethodByName()
    {
        StartIdle("Level2");
        // The object at (7, -2.5) calls a level method by name. The effect is that the boy's
        // sprite is hidden, the pull handle sprite is shown, and control is taken away.
        Click(7, -2.5f);
        RunUntil(() => !Boy.GetComponent<SpriteRenderer>().enabled);
        Assert.True(Find<SpriteRenderer>("pull handle").enabled);
        Assert.False(Game.playerAvailable);
    }

    [Fact]
    public void HoverOverALinkShowsTheHandCursorAndAClickOpensIt()
    {
        Start("LevelDemoEnd");
        Host.Hover(new Vector2(0, -6.8f));
        Host.Step();
        // Hovering over the link hides the system cursor and draws cursorTex exactly once.
        Assert.False(Cursor.visible);
        Assert.Single(Host.Drawn);
        Assert.Same(Game.cursorTex, Host.Drawn[0].Value);
        Click(0, -6.8f);
        // The click opens exactly one URL, LevelDemoEndScene.Link. Hovering off the link restores
        // the cursor with nothing drawn.
        Assert.Equal(new[] { LevelDemoEndScene.Link }, Host.OpenedURLs);
        Host.Hover(new Vector2(0, 5));
        Host.Step();
        Assert.True(Cursor.visible);
        Assert.Empty(Host.Drawn);
    }

    [Fact]
    public void HandCursorOfCallLevelMangerFollowsTheHover()
    {
        Start("LevelDemoEnd");
        Run(7.5f);
        Host.Hover(new Vector2(0, 2));
        Host.Step();
        Assert.False(Cursor.visible);
        Rect drawn = Host.Drawn[0].Key;
        // The drawn rectangle sits 18 px left of the mouse x. Its y is the screen height minus the
        // mouse y, which turns Input's bottom-up y into GUI's top-down y.
        Assert.Equal(Input.mousePosition.x - 18, drawn.x, 3);
        Assert.Equal(Screen.height - Input.mousePosition.y, drawn.y, 3);
    }
}
