// Walking the boy with clicks on the floor of Level 2.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WalkTests : GameTest
{
    const float Floor = -6.8f;

    [Fact]
    public void ClickOnTheFloorWalksTheBoyThroughTheWalkCycle()
    {
        StartIdle("Level2");
        Click(3, Floor);
        var clips = new List<string>();
        // Each clip is recorded the first time it appears, until the boy is idle. The recorded
        // order must be IdleToWalk, Walk, a WalkToIdle_ variant, then Idle, ending within 0.4 of x
        // 3.
        RunUntil(() => { if (!clips.Contains(ClipOf(Boy))) clips.Add(ClipOf(Boy)); return Boy.IsIdle(); });
        Assert.Equal(new[] { "IdleToWalk", "Walk" }, clips.GetRange(0, 2));
        Assert.StartsWith("WalkToIdle_", clips[2]);
        Assert.Equal("Idle", clips[3]);
        Assert.InRange(Boy.charaPosition, 2.6f, 3.4f);
    }

    /// <summary>
    /// Each row gives the click distance ahead of the boy, the first clip, and the exact distance
    /// he covers. At 0.15 he stays Idle. At 0.5 he takes a MiniStep covering 0.40, at 0.8 a
    /// SmallStep covering 0.95, and at 1.2 a full walk covering 1.82.
    /// </summary>
    [Theory]
    [InlineData(0.15f, "Idle", 0)]
    [InlineData(0.5f, "MiniStep", 0.40f)]
    [InlineData(0.8f, "SmallStep", 0.95f)]
    [InlineData(1.2f, "IdleToWalk", 1.82f)]
    public void StepIsChosenByDistance(float distance, string clip, float covered)
    {
        StartIdle("Level2");
        float start = Boy.charaPosition;
        Click(start + distance, Floor);
        // The step is chosen during the click itself, before any frame runs.
        Assert.Equal(clip, ClipOf(Boy));
        RunUntil(() => Boy.IsIdle());
        Assert.Equal(start + covered, Boy.charaPosition, 2);
    }

    [Fact]
    public void TargetsBehindTurnHimAndTheLevelsBoundsStopHim()
    {
        StartIdle("Level2");
        Click(-30, Floor);
        Assert.False(Boy.IsFacingRight());
        RunUntil(() => Boy.IsIdle());
        // On the left he stops within 0.3 inside -8 - 2.16. On the right he stops within 0.3
        // inside 17 - 2.16.
        Assert.InRange(Boy.charaPosition, -8 - 2.16f, -8 - 2.16f + 0.3f);
        Click(100, Floor);
        Assert.True(Boy.IsFacingRight());
        RunUntil(() => Boy.IsIdle());
        Assert.InRange(Boy.charaPosition, 17 - 2.16f - 0.3f, 17 - 2.16f);
    }

    [Fact]
    public void ClickMidWalkRetargetsTheWalk()
    {
        StartIdle("Level2");
        Click(10, Floor);
        Run(1);
        // A click behind him in mid-walk turns him at once, and he ends within 0.5 of the new
        // target.
        Click(-8, Floor);
        Assert.False(Boy.IsFacingRight());
        RunUntil(() => Boy.IsIdle());
        Assert.InRange(Boy.charaPosition, -8.5f, -7.5f);
    }

    [Fact]
    public void ClickDuringAStepIsQueuedUntilItEnds()
    {
        StartIdle("Level2");
        float start = Boy.charaPosition;
        Click(start + 0.8f, Floor);
        // The second click does not interrupt the SmallStep. IdleToWalk starts only after the
        // step, and he then ends within 0.5 of start + 5.
        Click(start + 5, Floor);
        Assert.Equal("SmallStep", ClipOf(Boy));
        RunUntil(() => ClipOf(Boy) == "IdleToWalk");
        RunUntil(() => Boy.IsIdle());
        Assert.InRange(Boy.charaPosition, start + 4.5f, start + 5.5f);
    }

    // The stove's click waits for the walk, which ends 0.12 short of its spot: too near to step.
    [Fact]
    public void ObjectClickedMidWalkNearItsSpotIsUsedWhereTheWalkEnds()
    {
        StartIdle("Level2");
        Click(-4.8f, Floor);
        RunUntil(() => ClipOf(Boy) == "Walk");
        Click(-3, -4.5f);
        RunUntil(() => Boy.IsIdle());
        Assert.Equal("Open", ClipOf(Find<Animator>("stove")));
    }

    [Fact]
    public void IdleBoyBlinks()
    {
        StartIdle("Level2");
        // An idle boy must start the Blink clip within 18 s.
        RunUntil(() => ClipOf(Boy) == "Blink", 18);
    }
}
