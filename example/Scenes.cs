// The build's scene list, in build-index order: the shortcut keys load indexes 0-5 and saved
// progress counts them, so the first six follow the demo's path.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Host.Scenes.Clear();
        Host.AddScene("LevelIntro", LevelIntroScene.Build);
        Host.AddScene("Level0", Level0Scene.Build);
        Host.AddScene("Level0.5", Level05Scene.Build);
        Host.AddScene("Level2", Level2Scene.Build);
        Host.AddScene("Level5", Level5Scene.Build);
        Host.AddScene("LevelDemoEnd", LevelDemoEndScene.Build);
        Host.AddScene("Level3", Level3Scene.Build);
        Host.AddScene("Level4", Level4Scene.Build);
        Host.AddScene("Level6", Level6Scene.Build);
        Host.AddScene("LoadingUpstairs", LoadingUpstairsScene.Build);
    }
}
