// Object puzzles. Level 2's dials, lock, lantern and glow, stove and wolf tail; Level 3's
// door and its moon.
using UnityEngine;
using Xunit;

public class PuzzleTests : GameTest
{
    /// <summary>
    /// Checks the animator's current state on layer 0 by name.
    /// </summary>
    static bool InState(string name, string state) => Find<Animator>(name).GetCurrentAnimatorStateInfo(0).IsName(state);

    [Fact]
    public void DialsTurnToTheirTargetsAndTheLockHides()
    {
        Start("Level2");
        ObjectState rabbit = Find<ObjectState>("rabbit"), cat = Find<ObjectState>("cat");
        // Both dials start inactive and unsatisfied, while the lantern starts active.
        Assert.False(rabbit.Active || rabbit.Satisfied);
        Assert.True(Find<ObjectState>("lantern").Active);
        RunUntil(() => Boy.IsIdle());
        // The rabbit at x = 1 needs 2 turns and the cat at x = 4 needs 3; each click waits until
        // sprite i is showing and the boy is idle again.
        foreach (var (dial, x, turns) in new[] { ("rabbit", 1f, 2), ("cat", 4f, 3) })
        {
            var handler = Find<ClickHandlerChangeTexture>(dial);
            for (int i = 1; i <= turns; i++)
            {
                Click(x, -3);
                // The lambda captures the loop's i, so it waits for that turn's sprite.
                RunUntil(() => handler.GetComponent<SpriteRenderer>().sprite == handler.spriteList[i]);
                RunUntil(() => Boy.IsIdle());
            }
        }
        Assert.True(rabbit.Satisfied && rabbit.Active && cat.Satisfied && cat.Active);
        Assert.False(Find<SpriteRenderer>("lock").enabled);
    }

    [Fact]
    public void ChangeTextureIsSatisfiedOnlyAtItsTargetIndexAndWraps()
    {
        Start("Level2");
        var dial = Find<ClickHandlerChangeTexture>("cat");
        ObjectState state = dial.GetComponent<ObjectState>();
        SpriteRenderer art = dial.GetComponent<SpriteRenderer>();
        Assert.Same(dial.spriteList[0], art.sprite);
        // Three clicks reach the target index, which sets both Satisfied and Active; the fourth
        // click wraps back to sprite 0 and clears both.
        for (int i = 0; i < 3; i++) dial.HandleClick();
        Assert.True(state.Satisfied && state.Active);
        dial.HandleClick();
        Assert.Same(dial.spriteList[0], art.sprite);
        Assert.False(state.Satisfied || state.Active);
    }

    [Fact]
    public void LockHidesOnlyWhileEveryDialIsSatisfied()
    {
        Start("Level2");
        ObjectState rabbit = Find<ObjectState>("rabbit"), cat = Find<ObjectState>("cat");
        SpriteRenderer lockArt = Find<SpriteRenderer>("lock");
        // With only the rabbit satisfied the lock still shows; it hides once the cat is satisfied
        // too, and shows again as soon as either is unsatisfied.
        rabbit.Satisfied = true;
        Host.Step();
        Assert.True(lockArt.enabled);
        cat.Satisfied = true;
        Host.Step();
        Assert.False(lockArt.enabled);
        cat.Satisfied = false;
        Host.Step();
        Assert.True(lockArt.enabled);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DoorOpensWithItsSoundAndKeepsTheMoonsStateWhenOneOff(bool oneOff)
    {
        Start("Level3");
        // The moon opening the door also plays its animation and sound; afterwards the door stays
        // satisfied only when isSatisfiedOneOff is set, and otherwise follows the moon back to
        // false.
        Find<SatisfiedHandlerTriggerAnimation>("door").isSatisfiedOneOff = oneOff;
        ObjectState moon = Find<ObjectState>("door moon"), door = Find<ObjectState>("door");
        moon.Satisfied = true;
        Host.Step();
        Assert.True(door.Satisfied);
        Assert.True(InState("door", "DoorOpen"));
        Assert.True(Find<AudioSource>("door").isPlaying);
        moon.Satisfied = false;
        Host.Step();
        Assert.Equal(oneOff, door.Satisfied);
    }

    [Fact]
    public void LanternGoesOutOnceAndItsGlowDims()
    {
        Start("Level2");
        ObjectState lantern = Find<ObjectState>("lantern");
        SpriteRenderer glow = Find<SpriteRenderer>("lantern glow");
        Assert.NotEqual(Color.clear, glow.color);
        RunUntil(() => Boy.IsIdle());
        // The first click enables the lantern's collider; the click at (10, -2.34) then puts it
        // out.
        Click(7, -2.5f);
        RunUntil(() => Find<CircleCollider2D>("lantern").enabled && Game.playerAvailable && Boy.IsIdle());
        Click(10, -2.34f);
        RunUntil(() => !lantern.Active);
        Host.Step();
        Assert.False(Find<Animator>("lantern").enabled);
        // Once out, the lantern's animator is off and its glow is clear.
        Assert.Equal(Color.clear, glow.color);
        // A further click does not relight it.
        Find<ClickHandlerEnableObject>("lantern").HandleClick();
        Assert.False(lantern.Active);
    }

    [Fact]
    public void EnableObjectTogglesEachPartItIsGiven()
    {
        Start("Level2");
        var handler = Find<ClickHandlerEnableObject>("lantern");
        // With the renderer and collider included and one-off turned off, each click flips the
        // renderer, animator and collider together, and the lantern stays active after two clicks.
        handler.enableRenderer = handler.enableCollider = true;
        handler.isOneOff = false;
        handler.HandleClick();
        Assert.False(Find<SpriteRenderer>("lantern").enabled || Find<Animator>("lantern").enabled || Find<CircleCollider2D>("lantern").enabled);
        handler.HandleClick();
        Assert.True(Find<SpriteRenderer>("lantern").enabled && Find<Animator>("lantern").enabled && Find<CircleCollider2D>("lantern").enabled);
        Assert.True(Find<ObjectState>("lantern").Active);
    }

    [Fact]
    public void StoveOpensAndClosesWithItsFireAndTurnsToNightWithoutTheLantern()
    {
        Start("Level2");
        var stove = Find<ClickHandlerStove>("stove");
        AudioSource fire = Find<AudioSource>("fire");
        // Each click toggles the stove between Open, with the fire sound and openSFX, and Closed,
        // with the fire stopped.
        stove.HandleClick();
        Host.Step();
        Assert.True(InState("stove", "Open") && fire.isPlaying);
        Assert.Same(stove.openSFX, stove.GetComponent<AudioSource>().clip);
        stove.HandleClick();
        Host.Step();
        Assert.True(InState("stove", "Closed"));
        Assert.False(fire.isPlaying);
        // An inactive lantern puts the stove into Night; reactivating it returns the stove to
        // Closed.
        Find<ObjectState>("lantern").Active = false;
        Host.Step();
        Assert.True(InState("stove", "Night"));
        Find<ObjectState>("lantern").Active = true;
        Host.Step();
        Assert.True(InState("stove", "Closed"));
    }

    [Fact]
    public void WolfTailMovesTheCrowThroughThreeHeights()
    {
        Start("Level2");
        var tail = Find<ClickHandlerWolfTail>("wolf tail");
        ObjectState state = tail.GetComponent<ObjectState>();
        // Each click moves the crow to the next height in this list. The diamond and lantern show
        // only at 0, and the state is satisfied at the first two 3.84 steps but not the last,
        // where the crow lantern is off.
        float[] heights = { 3.84f, 0, 3.84f, 7.09f, 3.84f };
        for (int i = 0; i < heights.Length; i++)
        {
            if (i == 4) Find<ObjectState>("crow lantern").Active = false;
            tail.HandleClick();
            Run(1.6f);
            Assert.Equal(heights[i], tail.crow.transform.position.y, 2);
            Assert.Equal(i == 1, tail.crowDiamond.enabled && tail.lantern.enabled);
            Assert.Equal(i == 0 || i == 2, state.Satisfied && state.Active);
        }
    }

    [Fact]
    public void DoorMoonMakesTheBoyThinkWithoutABubble()
    {
        Start("Level3");
        RunUntil(() => Boy.IsIdle());
        // Clicking the door moon sets the boy thinking without creating any bubble.
        Click(0, 1.5f);
        Assert.True(Boy.IsThinking());
        Assert.Empty(Object.FindObjectsOfType<BubbleController>());
    }
}
