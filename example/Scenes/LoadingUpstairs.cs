// Scene 9, the loading scene between levels: the boy climbing stairs on a brown background.
using UnityEngine;
using static Build;

public static class LoadingUpstairsScene
{
    public static void Build()
    {
        Common.Manager();
        Common.Camera();
        GameObject climb = Obj("upstairs", 0, -1);
        climb.Anim(new RuntimeAnimatorController("Upstairs").State("Climb", 16 * Controllers.Frame, true));
        GameObject manager = Obj("LevelManager");
        manager.Sound("loading music", 10, true, true);
        manager.Add<LevelManagerLoadingUpstairs>(m => m.animation = climb.Art(4, 6, 5));
    }
}
