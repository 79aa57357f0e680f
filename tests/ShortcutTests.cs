// Shortcut keys load build indexes 0-5; M toggles the control mode.
using UnityEngine;
using Xunit;

public class ShortcutTests : GameTest
{
    [Theory]
    [InlineData(KeyCode.Alpha0, "LevelIntro")]
    [InlineData(KeyCode.W, "Level0")]
    [InlineData(KeyCode.Alpha2, "Level0.5")]
    [InlineData(KeyCode.R, "Level2")]
    [InlineData(KeyCode.Alpha4, "Level5")]
    [InlineData(KeyCode.Y, "LevelDemoEnd")]
    public void KeysLoadTheirBuildIndex(KeyCode key, string scene)
    {
        // Every row starts from Level2, so the loaded scene name afterwards comes only from the
        // pressed key.
        Start("Level2");
        Press(key);
        Assert.Equal(scene, Application.loadedLevelName);
    }

    [Fact]
    public void MTogglesTheControlMode()
    {
        Start("LevelIntro");
        Press(KeyCode.M);
        // After one press the mode reads false and after a second it reads true, so it starts out
        // true in LevelIntro.
        Assert.False(Game.useSpecialControlMode);
        Press(KeyCode.M);
        Assert.True(Game.useSpecialControlMode);
    }

    [Fact]
    public void KeysAreIgnoredWhileLeaving()
    {
        Start("Level2");
        // Once LeaveLevel has run, neither a scene key nor M has any effect: the scene stays
        // Level2 and the mode keeps its starting value of true.
        Game.LeaveLevel();
        Press(KeyCode.Alpha0);
        Press(KeyCode.M);
        Assert.Equal("Level2", Application.loadedLevelName);
        Assert.True(Game.useSpecialControlMode);
    }
}
