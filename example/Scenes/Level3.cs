// Scene 6, Level 3: two paintings on each side, a candle under each, the door with its moon in
// the middle and a way out at each edge. The moon shows the painting whose side to leave by; a
// right side lights that painting's candle, and after four the door opens to Level 5.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static class Level3Scene
{
    public static void Build()
    {
        Common.Manager();
        Common.Camera();
        PlayerController boy = Common.Boy(-10, null);

        // The candles and paintings are at x -6, -3, 3 and 6, two on each side of the door at 0.
        float[] at = { -6, -3, 3, 6 };
        for (int i = 0; i < 4; i++)
        {
            GameObject candle = Obj("Candle" + (i + 1), at[i], -1);
            // The sprite made by Art is kept as the unlit sprite. The lit one is a separate 0.4 by
            // 1.4 blank, taller than the 0.4 by 1 candle.
            Sprite unlit = candle.Art(0.4f, 1, 2).sprite;
            candle.Add<ObjectState>();
            candle.Add<SatisfiedHandlerChangeTexture>(h =>
            {
                // Each candle's texture handler watches only its own candle's state.
                h.targets = new List<GameObject> { candle }; h.useSatisfied = true;
                h.activeSprite = Blank("candle lit", 0.4f, 1.4f); h.inactiveSprite = unlit;
            });

            GameObject painting = Obj("painting" + (i + 1), at[i], 2.5f);
            painting.Art(2.5f, 3, 1);
            var lit = new List<Sprite>();
            var dark = new List<Sprite>();
            for (int k = 0; k < 4; k++)
            {
                lit.Add(Blank("painting lit " + k, 2.5f, 3));
                // Each painting gets eight sprites of its own: four lit and four dark.
                dark.Add(Blank("painting " + k, 2.5f, 3));
            }
            painting.Add<SatisfiedHandlerPainting>(h =>
            {
                h.targets = new List<GameObject> { candle }; h.useSatisfied = true;
                // Worked values: at[i] of -6 and -3 give isRight false, while 3 and 6 give true.
                // Each painting watches only the candle built with it.
                h.activeSprites = lit; h.inactiveSprites = dark; h.isRight = at[i] > 0;
            });
        }

        GameObject moon = Obj("door moon", 0, 1.5f, layer: BackgroundObject);
        // Unity raises an exception when a tag is not defined in the project's tag list, so
        // "DoorMoon" must exist there.
        moon.tag = "DoorMoon";
        moon.Art(1.2f, 1.2f, 3);
        moon.Circle(0.6f);
        moon.Add<ObjectState>();
        var phases = new List<Sprite>();
        for (int k = 0; k < 4; k++) phases.Add(Blank("moon " + k, 1.2f, 1.2f));
        moon.Add<DoorMoonBehavior>(d => d.spriteList = phases);
        moon.Add<ClickHandlerTriggerThinking>(c => c.thinkingType = BubbleContentType.NONE);

        GameObject door = Obj("door", 0, -3.5f, layer: BackgroundObject);
        door.Art(3, 5, 2);
        door.Box(3, 5);
        door.Sound("door", 1);
        door.Anim(Controllers.OneShot("DoorOpen", "Open", 12 * Controllers.Frame));
        door.Add<ObjectState>();
        door.Add<SatisfiedHandlerTriggerAnimation>(h =>
        {
            // The door watches only the moon's state. It fires its Open trigger and keeps the
            // satisfied state once.
            h.targets = new List<GameObject> { moon }; h.useSatisfied = true; h.useTrigger = true; h.triggerString = "Open";
            h.playSFX = true; h.affectSatisfiedState = true; h.isSatisfiedOneOff = true;
        });
        door.Add<ClickHandlerExit>(c => { c.needPlayerBeClose = true; c.targetPosOffset = -1.5f; c.activeRange = 0.6f; c.target = door; });

        foreach (bool right in new[] { false, true })
        {
            GameObject exit = Obj(right ? "right exit" : "left exit", right ? 9.8f : -9.8f, -3, layer: BackgroundObject);
            exit.Box(0.8f, 8);
            // A foreach variable is fresh on each pass, so each exit's lambda keeps its own value
            // of right. The left exit at -9.8 lies beyond the -6 player minimum, and the right at
            // 9.8 lies within 10.
            exit.Add<ClickHandlerExit>(c => { c.needPlayerBeClose = true; c.activeRange = 0.6f; c.breakLimitation = true; c.isRight = right; });
        }

        GameObject manager = Obj("LevelManager");
        manager.Sound("level3 music", 60, true, true);
        boy.levelManager = manager.Add<LevelManagerLevel3>(m =>
        {
            // Equal camera limits keep the camera fixed at x 0.
            m.cameraMinPos = 0; m.cameraMaxPos = 0;
            m.playerMinPos = -6; m.playerMaxPos = 10;
            // Here player is set inside the configuring lambda, and the manager Add returns is
            // given straight to the boy.
            m.player = boy;
        });
    }
}
