// The loading scene. A brown background, the boy disabled, the climb mirrored when the
// level left asks for reverseUpstairs.
using UnityEngine;
using Xunit;

public class LoadingTests : GameTest
{
    [Fact]
    public void LoadingSceneIsBrownWithTheBoyDisabled()
    {
        Start("LoadingUpstairs");
        Assert.Equal(new Color(15 / 255f, 9 / 255f, 6 / 255f, 1), Camera.main.backgroundColor);
        Assert.False(Game.playerAvailable);
        Assert.Equal(1, GameObject.Find("upstairs").transform.localScale.x);
    }

    [Fact]
    public void ReverseUpstairsMirrorsTheClimb()
    {
        Start("Level2");
        Game.levelManager.reverseUpstairs = true;
        Find<ObjectState>("door").Satisfied = true;
        Click(16.5f, -3.5f);
        RunUntil(() => Application.loadedLevelName == "LoadingUpstairs");
        Host.Step();
        Assert.Equal(-1, GameObject.Find("upstairs").transform.localScale.x);
    }
}
