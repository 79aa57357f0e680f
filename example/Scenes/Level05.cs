// Scene 2, Level 0.5: four wall paintings that turn while the boy stands idle under them, each
// with its own music layers; the fourth sends the camera to the sun, which turns and opens the
// door on the right. The boy walks in from the left.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static class Level05Scene
{
    public static void Build()
    {
        Common.Manager();
        Common.Camera();
        PlayerController boy = Common.Boy(-10, null);

        // A harp plays on until the next painting turns and fades it out.
        var clips = new Dictionary<string, List<AudioClip>>();
        foreach (var (layer, count) in new[] { ("fade", 4), ("finish", 4), ("harp", 3), ("pad", 3), ("track", 3), ("string", 2) })
        {
            clips[layer] = new List<AudioClip>();
            for (int i = 0; i < count; i++) clips[layer].Add(Clip(layer + " " + i, layer == "harp" ? 30 : 4));
        }
        float[] at = { -2, 5, 14, 21 };
        for (int i = 0; i < 4; i++)
        {
            GameObject painting = Obj("painting" + (i + 1), at[i], 2);
            painting.Art(3, 4, 1);
            Transform t = painting.transform;
            painting.Add<WallPaintingBehavior>(p =>
            {
                p.minPos = at[i] - 1.5f; p.maxPos = at[i] + 1.5f; p.timeToStay = 1.5f; p.speed = 0.5f;
                p.player = boy; p.maskTex = new Texture2D(300, 400) { name = "painting mask" };
                p.asFadeInOut = Obj("fade", 0, 0, t).Sound(); p.asFinish = Obj("finish", 0, 0, t).Sound();
                p.asHarp = Obj("harp", 0, 0, t).Sound(); p.asPad = Obj("pad", 0, 0, t).Sound();
                p.asTrack = Obj("track", 0, 0, t).Sound();
                p.acFadeInOut = clips["fade"]; p.acFinish = clips["finish"]; p.acHarp = clips["harp"];
                p.acPad = clips["pad"]; p.acTrack = clips["track"]; p.acString = clips["string"];
            });
        }

        // The sun has no time to stay and no range: only the level manager turns it.
        GameObject sun = Obj("sun", 10.3f, 5);
        sun.Art(3, 3, 1);
        sun.Add<ObjectState>();
        WallPaintingBehavior sunPainting = sun.Add<WallPaintingBehavior>(p =>
        {
            p.needPlayer = false; p.speed = 0.5f; p.player = boy; p.maskTex = new Texture2D(300, 300) { name = "sun mask" };
        });

        GameObject door = Obj("door", 26, -3.5f, layer: BackgroundObject);
        door.Art(3, 5, 2);
        door.Box(3, 5);
        door.Sound("door locked", 0.5f);
        door.Anim(Controllers.OneShot("DoorOpen", "Open", 12 * Controllers.Frame));
        door.Add<SatisfiedHandlerTriggerAnimation>(h =>
        {
            h.targets = new List<GameObject> { sun }; h.useSatisfied = true; h.useTrigger = true; h.triggerString = "Open";
        });
        door.Add<ClickHandlerExit>(c => { c.needPlayerBeClose = true; c.targetPosOffset = -1.5f; c.activeRange = 0.6f; c.target = sun; });

        GameObject manager = Obj("LevelManager");
        manager.Add<LevelManagerLevel05>(m =>
        {
            m.cameraMinPos = 0; m.cameraMaxPos = 20;
            m.playerMinPos = -8; m.playerMaxPos = 26;
            m.player = boy;
            m.sun = sunPainting;
            m.sfxSky = Obj("sky").Sound("sky", 6);
            m.doorOpen = Obj("door open").Sound("door open", 1.5f);
            m.bgm = manager.Sound("level05 music", 60, true, true);
        });
        boy.levelManager = manager.GetComponent<LevelManagerLevel05>();
    }
}
