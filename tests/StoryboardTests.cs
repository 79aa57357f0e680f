// The storyboard, in Level 5 (its manager holds one; nothing in the game plays it yet).
// Play fades the background in, shows the cuts in order for their lengths, calls back and fades
// out; S skips; the parts move, fade and swap sprites on time, the puppet fading the old sprite.
using UnityEngine;
using Xunit;

public class StoryboardTests : GameTest
{
    /// <summary>
    /// Counts how many times the callback given to Play has run, so the tests can check that it
    /// fires exactly once.
    /// </summary>
    int calls;

    StoryboardBehavior Play()
    {
        Start("Level5");
        // The cast relies on Level5's level manager being a LevelManagerLevel5, which holds the
        // storyboard.
        StoryboardBehavior board = ((LevelManagerLevel5)Game.levelManager).storyBoardScript;
        board.Play(() => calls++);
        return board;
    }

    /// <summary>
    /// Parts are addressed by their child order under a cut. For example, Part(board, 1, 0) is the
    /// first child of cut 1.
    /// </summary>
    static SpriteRenderer Part(StoryboardBehavior board, int cut, int part) =>
        board.cuts[cut].transform.GetChild(part).GetComponent<SpriteRenderer>();

    [Fact]
    public void PlayShowsEachCutForItsLengthThenCallsBack()
    {
        StoryboardBehavior board = Play();
        SpriteRenderer bg = board.bg.GetComponent<SpriteRenderer>();
        RunUntil(() => board.cuts[0].activeSelf);
        // The first cut appears about 1 s after Play, and by then the background has faded fully
        // in to alpha 1.
        Assert.Equal(1, Time.time, 1);
        Assert.Equal(1, bg.color.a);
        // Cuts 1 and 2 must each appear exactly cutLength of the previous cut after that cut was
        // shown, and the previous cut must be hidden by then.
        for (int i = 1; i < 3; i++)
        {
            float shown = Time.time;
            RunUntil(() => board.cuts[i].activeSelf);
            Assert.False(board.cuts[i - 1].activeSelf);
            Assert.Equal(board.cutLength[i - 1], Time.time - shown, 1);
        }
        // The callback must fire between 1.9 s and 2.1 s after the last cut shows, and that cut is
        // hidden by then.
        Run(1.9f);
        Assert.Equal(0, calls);
        Run(0.2f);
        Assert.Equal(1, calls);
        Assert.False(board.cuts[2].activeSelf);
        // Pressing S after the callback does not call back again. The background still fades to
        // alpha 0 within about 1.1 s.
        Press(KeyCode.S);
        Run(1.1f);
        Assert.Equal(0, bg.color.a);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void SSkipsTheStoryCallingBackOnce()
    {
        StoryboardBehavior board = Play();
        RunUntil(() => board.cuts[1].activeSelf);
        Press(KeyCode.S);
        // Skipping calls back at once and deactivates the whole board. The 6 s run afterwards
        // shows that the normal end does not call back a second time.
        Assert.Equal(1, calls);
        Assert.False(board.gameObject.activeSelf);
        Run(6);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void PartsMoveFadeAndSwapSpritesWithThePuppetFadingTheOldOne()
    {
        StoryboardBehavior board = Play();
        RunUntil(() => board.cuts[0].activeSelf);
        SpriteRenderer cloud = Part(board, 0, 0);
        Run(0.4f);
        // At 0.4 s into cut 0 the cloud sits at (-2, 0, 0). At 1.6 s it sits at (2, 1, 0) and is
        // fully opaque.
        Assert.Equal(new Vector3(-2, 0, 0), cloud.transform.localPosition);
        Run(1.2f);
        Assert.Equal(new Vector3(2, 1, 0), cloud.transform.localPosition);
        Assert.Equal(1, cloud.color.a);

        RunUntil(() => board.cuts[1].activeSelf);
        SpriteRenderer puppet = Part(board, 1, 0), face = Part(board, 1, 1);
        StoryboardPartBehavior faceScript = face.GetComponent<StoryboardPartBehavior>();
        Sprite first = face.sprite;
        float shown = Time.time;
        RunUntil(() => face.sprite != first);
        // The face's first swap comes 0.5 s after cut 1 shows and picks spriteList[0]. At that
        // moment the puppet holds the face's old sprite at full alpha.
        Assert.Equal(0.5f, Time.time - shown, 1);
        Assert.Same(faceScript.spriteList[0], face.sprite);
        Assert.Same(first, puppet.sprite);
        Assert.Equal(1, puppet.color.a);
        Run(0.55f);
        // Within 0.55 s of the swap the puppet has faded to alpha 0.
        Assert.Equal(0, puppet.color.a);
        RunUntil(() => face.sprite == faceScript.spriteList[1]);
        // The second swap comes 1.5 s after cut 1 showed. The puppet now carries spriteList[0],
        // which is the sprite that was just replaced.
        Assert.Equal(1.5f, Time.time - shown, 1);
        Assert.Same(faceScript.spriteList[0], puppet.sprite);
    }
}
