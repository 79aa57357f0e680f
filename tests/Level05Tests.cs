// Level 0.5. A painting turns while the idle boy stays under it; the fourth turns the
// sun, which opens the door to Level 2.
using System.Linq;
using UnityEngine;
using Xunit;

public class Level05Tests : GameTest
{
    /// <summary>
    /// The cast fails if the current level manager is not the Level 0.5 one.
    /// </summary>
    LevelManagerLevel05 Level => (LevelManagerLevel05)Game.levelManager;

    /// <summary>
    /// Reads the sprite material's _Ratio value, which the tests treat as a painting's turn: 0 at
    /// rest, above 0 turning, below 0 turning back.
    /// </summary>
    static float Ratio(string name) => Find<SpriteRenderer>(name).material.GetFloat("_Ratio");
    /// <summary>
    /// Counts audio sources by exact name, so clones named with a suffix are not counted.
    /// </summary>
    static int Sounds(string name) => Object.FindObjectsOfType<AudioSource>().Count(s => s.name == name);

    void WalkTo(float x)
    {
        Click(x, -6.8f);
        RunUntil(() => Boy.IsIdle());
    }

    [Fact]
    public void FourPaintingsTurnTheSunAndOpenTheDoor()
    {
        Start("Level0.5");
        RunUntil(() => Boy.IsIdle());
        int count = 0;
        // The paintings are visited at these x positions in this order, and the fourth one is the
        // one that turns the sun.
        foreach (float x in new[] { -2f, 5, 21, 14 })
        {
            if (count == 3) Run(5); // the string loop goes round once
            WalkTo(x);
            // The count is allowed up to 10 s to rise, and it must rise by exactly one.
            RunUntil(() => Level.count > count, 10);
            Assert.Equal(++count, Level.count);
        }
        // After the fourth painting, the boy is taken out of the player's control.
        Assert.False(Game.playerAvailable);
        // The first two harps were still playing when the next painting turned: they faded and went.
        Assert.Equal(2, Sounds("harp"));
        Host.Step();
        // Two clones of the string track exist: the loop and its tail.
        AudioSource[] strings = Object.FindObjectsOfType<AudioSource>().Where(s => s.name == "track(Clone)").ToArray();
        Assert.Equal(2, strings.Length);
        // The string loop plays out its last pass until its tail takes over.
        RunUntil(() => { Assert.True(strings[0].isPlaying || strings[1].isPlaying); return strings[1].isPlaying; });
        // The camera is waited on until it is exactly at 11.31, not merely near it.
        RunUntil(() => Camera.main.transform.position.x == 11.31f);
        RunUntil(() => Ratio("sun") >= 1);
        // By the time the sun has turned fully, the boy faces left.
        Assert.False(Boy.IsFacingRight());
        RunUntil(() => Find<ObjectState>("sun").Satisfied);
        Assert.True(Find<AudioSource>("door open").isPlaying);
        Host.Step();
        Assert.True(Find<Animator>("door").GetCurrentAnimatorStateInfo(0).IsName("DoorOpen"));
        RunUntil(() => Game.playerAvailable);
        // Once control returns, the camera is back on the boy to within 0.1.
        Assert.Equal(Boy.charaPosition, Camera.main.transform.position.x, 1);

        Click(26, -3.5f);
        RunUntil(() => !Game.playerAvailable);
        Run(2);
        // Two seconds after clicking the exit at 26, the sky and pad audio have faded to silence.
        Assert.Equal(0, Find<AudioSource>("sky").volume);
        Assert.Equal(0, Find<AudioSource>("pad").volume);
        RunUntil(() => Application.loadedLevelName == "LoadingUpstairs");
        RunUntil(() => Application.loadedLevelName == "Level2");
    }

    [Fact]
    public void PaintingTurnsOnlyWhileTheBoyStaysAndTurnsBackWhenHeLeaves()
    {
        Start("Level0.5");
        RunUntil(() => Boy.IsIdle());
        // The fade sound is the first child of the first painting.
        AudioSource fade = GameObject.Find("painting1").transform.GetChild(0).GetComponent<AudioSource>();
        WalkTo(-2);
        Run(1.4f);
        Assert.True(fade.isPlaying);
        // Walking away before the turn finishes resets the ratio to 0 and stops the fade sound.
        WalkTo(-6);
        Run(1);
        Assert.Equal(0, Ratio("painting1"));
        Assert.False(fade.isPlaying);

        WalkTo(-2);
        Run(2);
        Assert.True(Ratio("painting1") > 0);
        WalkTo(-6);
        Run(2);
        // Staying 2 s turns the painting partway, and leaving for 2 s drives the ratio below 0
        // without counting a turn.
        Assert.True(Ratio("painting1") < 0);
        Assert.Equal(0, Level.count);

        WalkTo(-2);
        // Staying long enough finishes the turn: the count goes to 1 and the finish sound plays,
        // followed by the harp and pad.
        RunUntil(() => Level.count == 1, 10);
        Assert.True(Find<AudioSource>("finish").isPlaying);
        Run(1);
        Assert.True(Find<AudioSource>("harp").isPlaying && Find<AudioSource>("pad").isPlaying);
        WalkTo(-6);
        WalkTo(-2);
        Run(5);
        // Returning to an already turned painting does not count it again.
        Assert.Equal(1, Level.count);
    }
}
