// Boot. One GameManager survives every load, the progress loads, the window stays 4:3.
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void GameManagerBootsOnceAndSurvivesLoads()
    {
        // The window starts at 800 by 600, yet once the intro has started it is expected at 1024
        // by 768.
        Host.Resize(800, 600);
        Start("LevelIntro");
        GameManager first = Game;
        Assert.Equal((1024, 768), (Screen.width, Screen.height));
        // Nothing is saved in this test, and the progress reads 1.
        Assert.Equal(1, first.LevelProgress);

        Press(KeyCode.R);
        // One frame after R, Level2 is loaded, and the same single GameManager now points at that
        // level's manager.
        Host.Step();
        Assert.Equal("Level2", Application.loadedLevelName);
        Assert.Same(first, GameManager.instance);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Assert.Same(Object.FindObjectsOfType<LevelManagerLevel2>()[0], first.levelManager);
        Assert.Equal(Color.black, Camera.main.backgroundColor);
    }

    [Fact]
    public void SavedProgressLoadsAndNeverBelowOne()
    {
        PlayerPrefs.SetInt("LUNA_PROGRESS_VERSION_0.4", 3);
        Start("LevelIntro");
        Assert.Equal(3, Game.LevelProgress);
    }

    [Fact]
    public void LoadClearsTheLevelsData()
    {
        Start("Level2");
        Run(1);
        Game.DisablePlayer();
        // Q loads the intro at once, with no frame stepped. The load drops the player reference
        // and makes the player available again after DisablePlayer.
        Press(KeyCode.Q);
        Assert.Equal("LevelIntro", Application.loadedLevelName);
        Assert.Null(Game.player);
        Assert.True(Game.playerAvailable);
    }

    [Theory]
    [InlineData(1200, 768, 1200, 900)]
    [InlineData(1024, 600, 800, 600)]
    public void ResizedWindowKeeps4To3(int width, int height, int keptWidth, int keptHeight)
    {
        Start("LevelIntro");
        Host.Resize(width, height);
        Host.Step();
        Assert.Equal((keptWidth, keptHeight), (Screen.width, Screen.height));
    }

    [Fact]
    public void NarrowScreenWidensTheCamera()
    {
        Host.Start(0);
        Host.Resize(100, 768);
        Host.Step();
        Assert.True(Camera.main.orthographicSize > 7.68f);
    }
}
