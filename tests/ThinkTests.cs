// Thinking, with or without a thought bubble.
using UnityEngine;
using Xunit;

public class ThinkTests : GameTest
{
    [Fact]
    public void LockedExitPlaysItsSoundAndTheBoyThinksLockBesideHim()
    {
        StartIdle("Level2");
        // The click at (16.5, -3.5) hits the locked exit. It plays the door sound and puts the boy
        // into the Think clip.
        Click(16.5f, -3.5f);
        RunUntil(() => ClipOf(Boy) == "Think");
        Assert.True(Find<AudioSource>("door").isPlaying);
        GameObject bubble = GameObject.Find("bubble(Clone)");
        // While the boy faces right, the bubble spawns at offset (-2.48, 2.44) from him. Child 2
        // of the bubble is the lock icon and child 0 is the bubble shape.
        Assert.Equal(Boy.transform.position + new Vector3(-2.48f, 2.44f, 0), bubble.transform.position);
        GameObject icon = bubble.transform.GetChild(2).gameObject;
        Assert.Equal("icon lock", icon.name);
        RunUntil(() => icon.activeSelf, 1);
        GameObject shape = bubble.transform.GetChild(0).gameObject;
        // The negation relies on Unity's null check for destroyed objects: the shape is destroyed
        // within 2 s, which hides the icon before the boy returns to idle.
        RunUntil(() => !shape, 2);
        Assert.False(icon.activeSelf);
        RunUntil(() => Boy.IsIdle(), 2);
    }

    [Fact]
    public void BubbleIsMirroredWhenTheBoyFacesLeft()
    {
        StartIdle("Level2");
        Click(-20, -6.8f);
        RunUntil(() => Boy.IsIdle());
        Boy.StartThinking(BubbleContentType.LOCK);
        Transform bubble = GameObject.Find("bubble(Clone)").transform;
        // After he walks left, the bubble is placed at +2.48 in x instead, and its shape is
        // mirrored through a negative x scale.
        Assert.Equal(Boy.transform.position.x + 2.48f, bubble.position.x, 3);
        Assert.True(bubble.GetChild(0).localScale.x < 0);
    }

    [Fact]
    public void NoneThinksWithoutABubbleAndOnlyFromIdle()
    {
        StartIdle("Level2");
        // NONE still puts the boy into the thinking state but creates no bubble.
        Boy.StartThinking(BubbleContentType.NONE);
        Assert.True(Boy.IsThinking());
        Assert.Null(GameObject.Find("bubble(Clone)"));
        RunUntil(() => Boy.IsIdle());
        Click(5, -6.8f);
        // While he is walking, StartThinking is refused: he keeps moving and no bubble appears.
        Boy.StartThinking(BubbleContentType.LOCK);
        Assert.True(Boy.IsMoving());
        Assert.Null(GameObject.Find("bubble(Clone)"));
    }
}
