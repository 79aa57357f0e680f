// Scene 3, Level 2: the stove and the lantern on its chain, the handle that pulls the chain, the
// rabbit and cat dials that unlock the door, the wolf tail that lifts the crow, the clock and
// the ticker. The boy walks in from the left; the door on the right leads on. Behind: the sky and
// far hills moving with the camera, clouds rising out of the sky, the floor's repeated board.
using System.Collections.Generic;
using BlendModes;
using UnityEngine;
using static Build;

public static class Level2Scene
{
    /// <summary>
    /// Objects are created in stage order, and the level manager comes last. Most of its references
    /// are assigned after Add returns, so every object it is handed already exists by then.
    /// </summary>
    public static void Build()
    {
        Common.Manager();
        Common.Camera();
        // The boy is created with a null level manager. He gets the real one from the assignment
        // after LevelManagerLevel2 is added.
        PlayerController boy = Common.Boy(-10, null);

        GameObject sky = Obj("sky", 0, 3);
        sky.Art(25, 10, -4);
        sky.Add<SkyBehavior>(s => s.speed = 0.75f);
        GameObject hills = Obj("hills", 0, -2);
        hills.Art(29, 5, -2);
        hills.Add<MoveWithCamera>(m => m.speed = 0.5f);
        for (int i = 0; i < 2; i++)
        {
            GameObject cloud = Obj("cloud " + i, 1 + 8 * i, 5 - i);
            cloud.Art(3, 1.2f, -3);
            // Worked values: for i = 0 the cloud sits at (1, 5) with time 12 and delay 1. For i =
            // 1 it sits at (9, 4) with time 16 and delay 3. Both share target 8.5.
            cloud.Add<CloudBehavior>(c => { c.time = 12 + 4 * i; c.delay = 1 + 2 * i; c.target = 8.5f; });
        }
        GameObject board = Obj("floorboard", -10, -7.2f);
        board.Art(4, 1.2f, -1);
        // The board built above is not used as floor on its own. It is handed to the floor
        // object's StripBgBehavior as obj, with count 7.
        Obj("floor").Add<StripBgBehavior>(s => { s.obj = board; s.count = 7; });

        GameObject ticker = Obj("ticker", -6, 3);
        ticker.Art(0.4f, 3, 1);
        GameObject clock = Obj("clock", -6, 5);
        clock.Art(2.5f, 2.5f, 0);
        // Both hands are children of the clock at local (0, 0), so they sit on its centre and move
        // with it. They differ only in timeRatio, 12 against 60.
        ClockPointBehavior hour = Obj("hour hand", 0, 0, clock.transform).Add<ClockPointBehavior>(c => c.timeRatio = 12);
        ClockPointBehavior minute = Obj("minute hand", 0, 0, clock.transform).Add<ClockPointBehavior>(c => c.timeRatio = 60);

        GameObject chain = Obj("chain", 10, 7.66f);
        chain.Art(0.3f, 6, 2);
        // The lantern is a child of the chain, 3.5 below its origin. Moving the chain's transform,
        // which the level receives, moves the lantern with it.
        GameObject lantern = Obj("lantern", 0, -3.5f, chain.transform, BackgroundObject);
        lantern.Art(1.2f, 1.6f, 3);
        CircleCollider2D lanternCollider = lantern.Circle(0.7f, false);
        lantern.Anim(new RuntimeAnimatorController("LanternFlicker").State("Flicker", 6 * Controllers.Frame, true));
        // This single ObjectState is shared by the stove's click handler and the level manager, so
        // both read and change the same lantern state.
        ObjectState lanternState = lantern.Add<ObjectState>(s => s.defaultActive = true);
        lantern.Add<ClickHandlerEnableObject>(c =>
        {
            c.needPlayerBeClose = true; c.activeRange = 1; c.interactiveAnim = "InteractiveHandRise";
            c.defaultActive = true; c.enableRenderer = false; c.enableAnimator = true;
        });
        // The lantern's glow, drawn through a blend mode, dims when it goes out; a moth floats by.
        GameObject glow = Obj("lantern glow", 0, 0, lantern.transform);
        SpriteRenderer glowArt = glow.Art(4, 4, 2);
        // The glow gets its own new material built from its sprite's texture, instead of the
        // shared default sprite material, before the BlendModeEffect is added.
        glowArt.sharedMaterial = new Material(Shader.Find("Sprites/Default")) { mainTexture = glowArt.sprite.texture };
        glow.Add<BlendModeEffect>();
        glow.Add<SatisfiedHandlerChangeColor>(h =>
        {
            h.targets = new List<GameObject> { lantern }; h.useActive = true;
            // Worked colours: while the lantern is active the glow is tinted warm at alpha 0.5.
            // Otherwise it is Color.clear, alpha 0.
            h.activeColor = new Color(1, 0.9f, 0.6f, 0.5f); h.inactiveColor = Color.clear;
        });
        GameObject moth = Obj("moth", 11.5f, 4.5f);
        moth.Art(0.5f, 0.4f, 4);
        moth.Add<FloatBehavior>(f => { f.range = 0.25f; f.moveTime = 1; });

        GameObject stove = Obj("stove", -3, -4.5f, layer: BackgroundObject);
        stove.Art(2.4f, 3, 2);
        // The box matches the 2.4 by 3 art, so the whole sprite is clickable.
        stove.Box(2.4f, 3);
        stove.Sound("stove door", 0.5f);
        // There are four triggers from Any: Open leads to Open, Night to Night, and both Close and
        // Day lead back to Closed.
        stove.Anim(new RuntimeAnimatorController("Stove").State("Closed", Controllers.Frame, true).State("Open", Controllers.Frame, true)
            .State("Night", Controllers.Frame, true).On("Any", "Open", "Open").On("Any", "Closed", "Close")
            .On("Any", "Night", "Night").On("Any", "Closed", "Day"));
        stove.Add<ClickHandlerStove>(c =>
        {
            c.needPlayerBeClose = true; c.targetPosOffset = -1.8f; c.activeRange = 0.6f; c.playSFX = true;
            c.lantern = lanternState;
            c.openSFX = Clip("stove open", 0.5f); c.closeSFX = Clip("stove close", 0.5f);
            // The fire sound lives on its own "fire" object, apart from the stove's own door
            // source.
            c.fireSFX = Obj("fire").Sound("fire", 5, true);
        });
        // Bubbles rise from the stove, fading in and out.
        for (int i = 0; i < 2; i++)
        {
            GameObject bubble = Obj("stove bubble " + i, -3.4f + 0.8f * i, -2.8f);
            bubble.Art(0.3f, 0.3f, 3);
            bubble.Add<BubbleBehavior>(b =>
            {
                // The two bubbles sit at x -3.4 and -2.6. Their startInterval is 1 and 2.5 with a
                // shared timeInterval of 3, so they stay 1.5 apart.
                b.range = 1.5f; b.moveTime = 0.5f; b.vanishRange = 0.5f; b.vanishSpeed = 4; b.startInterval = 1 + 1.5f * i; b.timeInterval = 3;
            });
        }

        // The rabbit dial is at x 1 with target sprite 2, the cat at x 4 with target 3. Their
        // states feed both the door lock and the level.
        ObjectState rabbit = Dial("rabbit", 1, 2), cat = Dial("cat", 4, 3);

        GameObject handle = Obj("handle", 7, -2.5f, layer: BackgroundObject);
        handle.Art(0.6f, 1.4f, 3);
        BoxCollider2D handleCollider = handle.Box(0.6f, 1.4f);
        handle.Add<ClickHandlerCallLevelManger>(c =>
        {
            // funcName is a plain string, so the compiler does not check it. A rename on the
            // receiving side must be matched here by hand.
            c.funcName = "OnHandleClick"; c.needPlayerBeClose = true; c.targetPosOffset = -1.2f; c.activeRange = 0.4f;
        });
        GameObject pull = Obj("pull handle", 8, -4.2f);
        // The renderer returned by Art is disabled, so the pull sprite starts hidden. Its animator
        // goes to the level as handleAnim.
        pull.Art(5.72f, 5.4f, 5).enabled = false;
        Animator pullAnim = pull.Anim(Controllers.OneShot("PullHandle", "Trigger", 24 * Controllers.Frame, new PullHandleBehavior()));

        GameObject crow = Obj("crow", 13, 7.09f);
        crow.Art(1.5f, 1.2f, 4);
        CircleCollider2D crowDiamond = crow.Circle(0.6f, false);
        GameObject crowLamp = Obj("crow lantern", 15, 3, layer: BackgroundObject);
        crowLamp.Art(0.8f, 1, 3);
        CircleCollider2D crowLampCollider = crowLamp.Circle(0.5f, false);
        crowLamp.Add<ObjectState>(s => s.defaultActive = true);
        GameObject tail = Obj("wolf tail", 13, -4.5f, layer: BackgroundObject);
        tail.Art(1.2f, 2.5f, 3);
        tail.Circle(0.9f);
        // Gravity 0 keeps the tail from falling. A mass of 1e6 leaves it practically unmoved by
        // collisions with lighter bodies.
        tail.Add<Rigidbody2D>(b => { b.gravityScale = 0; b.mass = 1e6f; });
        // Unlike the lantern and the crow lantern, the tail's ObjectState keeps its default
        // defaultActive.
        tail.Add<ObjectState>();
        tail.Add<ClickHandlerWolfTail>(c =>
        {
            c.needPlayerBeClose = true; c.targetPosOffset = -1.5f; c.activeRange = 0.6f;
            c.crow = crow; c.lantern = crowLampCollider; c.crowDiamond = crowDiamond;
        });

        GameObject door = Obj("door", 16.5f, -3.5f, layer: BackgroundObject);
        door.Art(3, 5, 2);
        door.Box(3, 5);
        door.Sound("door", 1.5f);
        door.Anim(Controllers.OneShot("DoorOpen", "Activate", 12 * Controllers.Frame));
        ObjectState doorState = door.Add<ObjectState>();
        door.Add<ClickHandlerExit>(c => { c.needPlayerBeClose = true; c.targetPosOffset = -1.5f; c.activeRange = 0.6f; c.target = door; });
        // The lock on the door hides once both dials are satisfied.
        GameObject doorLock = Obj("lock", 0, 0.5f, door.transform);
        doorLock.Art(0.8f, 0.8f, 3);
        doorLock.Add<SatisfiedHandlerEnableObject>(h =>
        {
            // Both dial states are listed, so the lock depends on the rabbit and the cat together.
            h.targets = new List<GameObject> { rabbit.gameObject, cat.gameObject }; h.useSatisfied = true;
            h.useInverseValue = true; h.enableRenderer = true;
        });
        // The pass object starts inactive. The only reference to it goes to the level.
        GameObject pass = Obj("pass", 16.5f, -1, active: false);
        pass.Art(2, 2, 6);

        GameObject manager = Obj("LevelManager");
        manager.Sound("level2 music", 60, true, true);
        var level = manager.Add<LevelManagerLevel2>(m =>
        {
            m.cameraMinPos = 0; m.cameraMaxPos = 8;
            // The boy starts at x -10, left of the -8 player minimum. The door at 16.5 lies inside
            // the 17 maximum.
            m.playerMinPos = -8; m.playerMaxPos = 17;
        });
        boy.levelManager = level;
        level.ticker = ticker;
        level.handle = handleCollider;
        level.chain = chain;
        level.handleAnim = pullAnim;
        level.lantern = lanternCollider;
        // The level gets one source on a plain "sfx" object. The unlock, lamp, handle and blink
        // clips set next have no object of their own.
        level.audioSource = Obj("sfx").Sound();
        level.unlockSFX = Clip("unlock"); level.lampUpSFX = Clip("lamp up"); level.lampDownSFX = Clip("lamp down");
        level.handleSFX = Clip("handle"); level.ballBlinkSFX = Clip("ball blink");
        level.rabbit = rabbit; level.cat = cat; level.door = door;
        // The light-off and fire-loop sounds, by contrast, are sources on their own objects.
        level.lightOffSFX = Obj("light off").Sound("light off", 1);
        level.passAnim = pass;
        level.hourPoint = hour; level.minPoint = minute;
        level.fire = Obj("fire loop").Sound("fire loop", 5, true);
        level.lanternState = lanternState;
        level.player = boy;
    }

    // A dial that turns through its sprites on each click; satisfied at the target sprite.
    static ObjectState Dial(string name, float x, int target)
    {
        // Every dial sits at y -3 with a 1.6 square and a 0.8 circle; only the x changes.
        GameObject dial = Obj(name, x, -3, layer: BackgroundObject);
        dial.Art(1.6f, 1.6f, 3);
        dial.Circle(0.8f);
        ObjectState state = dial.Add<ObjectState>();
        var sprites = new List<Sprite>();
        // There are exactly four sprites, indices 0 to 3, so target must fall in that range.
        // Rabbit 2 and cat 3 both do.
        for (int i = 0; i < 4; i++) sprites.Add(Blank(name + " " + i, 1.6f, 1.6f));
        dial.Add<ClickHandlerChangeTexture>(c =>
        {
            c.needPlayerBeClose = true; c.targetPosOffset = -1; c.activeRange = 0.6f; c.interactiveAnim = "InteractiveHandRise";
            c.spriteList = sprites; c.targetIndex = target;
        });
        // The state is returned rather than the GameObject. Callers use its gameObject as a
        // SatisfiedHandler target and pass the state to the level.
        return state;
    }
}
