// Leaving a level. An exit leaves when its target is satisfied or it has none; leaving
// saves the progress when higher, fades the level's audio and goes through the loading scene
// to the next level.
using UnityEngine;
using Xunit;

public class LeaveTests : GameTest
{
    /// <summary>
    /// This is the same key the intro tests write, so the saved level progress is read back from
    /// it.
    /// </summary>
    const string Progress = "LUNA_PROGRESS_VERSION_0.4";

    [Fact]
    public void Level2DoorLeadsUpstairsThenToLevel5()
    {
        Start("Level2");
        Assert.True(Find<AudioSource>("LevelManager").isPlaying);
        Run(2);
        // Clicks at two spots, twice and then three times, 3 s apart, come before the door click
        // at 16.5 that leaves.
        for (int i = 0; i < 2; i++) { Click(1, -3); Run(3); }
        for (int i = 0; i < 3; i++) { Click(4, -3); Run(3); }
        Run(5);
        Click(16.5f, -3.5f);
        // Leaving turns on the camera's splash overlay, and 2 s later both the music and the fire
        // loop have faded below 0.1.
        RunUntil(() => Camera.main.GetComponent<GUITexture>().enabled);
        Run(2);
        Assert.True(Find<AudioSource>("LevelManager").volume < 0.1f);
        Assert.True(Find<AudioSource>("fire loop").volume < 0.1f);

        RunUntil(() => Application.loadedLevelName == "LoadingUpstairs", 2);
        float shown = Time.time;
        RunUntil(() => Application.loadedLevelName == "Level5");
        // The loading scene stays about 7 s (6.9–7.1 s) before Level 5, and leaving sets progress
        // to 4.
        Assert.InRange(Time.time - shown, 6.9f, 7.1f);
        Assert.Equal(4, Game.LevelProgress);
    }

    [Theory]
    [InlineData(false, false, "Level2")]
    [InlineData(true, false, "LoadingUpstairs")]
    [InlineData(false, true, "LoadingUpstairs")]
    public void ExitLeavesOnlyWhenItsTargetIsSatisfiedOrNone(bool satisfied, bool noTarget, string scene)
    {
        Start("Level2");
        Find<ObjectState>("door").Satisfied = satisfied;
        // With no target, the exit leaves even though the door is not satisfied.
        if (noTarget) Find<ClickHandlerExit>("door").target = null;
        Click(16.5f, -3.5f);
        // !Boy is true once the boy object is destroyed with the old scene, so the wait ends
        // either on leaving or on the boy thinking.
        RunUntil(() => !Boy || Boy.IsThinking());
        // The door sound plays only in the case that stays, and Boy && skips the sound check when
        // the boy is gone.
        Assert.Equal(scene == "Level2", Boy && Find<AudioSource>("door").isPlaying);
        Run(4);
        Assert.Equal(scene, Application.loadedLevelName);
    }

    [Theory]
    [InlineData(3, 4)]
    [InlineData(4, 4)]
    public void ProgressIsSavedOnlyWhenHigherAndKeptAfterARestart(int saved, int expected)
    {
        PlayerPrefs.SetInt(Progress, saved);
        Start("Level2");
        Find<ObjectState>("door").Satisfied = true;
        Click(16.5f, -3.5f);
        RunUntil(() => Application.loadedLevelName == "LoadingUpstairs");
        Assert.Equal(expected, Game.LevelProgress);

        // Resetting while keeping the same prefs file acts as a restart that reads the saved
        // progress back.
        Host.Reset();
        PlayerPrefs.FilePath = prefsFile;
        Scenes.Register();
        Start("LevelIntro");
        Assert.Equal(expected, Game.LevelProgress);
    }

    [Fact]
    public void ReloadCurrentLevelLoadsItAgainAfterASecond()
    {
        Start("Level2");
        LevelManager level = Game.levelManager;
        Game.ReloadCurrentLevel();
        Run(0.9f);
        // At 0.9 s the old level manager is still current, and by 1.1 s a new Level2 manager has
        // replaced it.
        Assert.Same(level, Game.levelManager);
        Run(0.2f);
        Assert.Equal("Level2", Application.loadedLevelName);
        Assert.NotSame(level, Object.FindObjectsOfType<LevelManagerLevel2>()[0]);
    }
}
