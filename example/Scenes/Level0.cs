// Scene 1, Level 0: the opening movie on the movie player, the boy's fall with the energy ball
// and the speed lines, the ghost that leads him right, the crow on the spike, the lamp above the
// door, the tower movie and the lit door that lets him out. The boy stands up near x -0.6; the
// spike is at 18.1, the lamp at 32.85 and the door at 32.6.
using UnityEngine;
using static Build;

public static class Level0Scene
{
    /// <summary>
    /// One animation frame at the 12 frames a second that all clips use, so 18 * F is 1.5 seconds.
    /// </summary>
    const float F = Controllers.Frame;

    public static void Build()
    {
        Common.Manager();
        Common.Camera();
        ScreenFader fader = Common.Fader();
        // The level manager does not exist yet, so the boy gets null here and is linked to it
        // further down, once LevelManagerLevel0 has been added.
        PlayerController boy = Common.Boy(-2.72f, null);

        // Parked at x 150, far outside the camera's 0 to 30 range, and inactive. Its scale of
        // 20.48 by 15.36 matches the screen's size in world units.
        GameObject movie = Obj("movie player", 150, 0, active: false);
        movie.transform.localScale = new Vector3(20.48f, 15.36f, 1);
        movie.Add<MeshRenderer>();

        // At y 8 the fall starts just above the screen's top edge (half of 15.36 is 7.68). Its x
        // of -2.72 is the same as the boy's.
        GameObject fall = Obj("fall", -2.72f, 8);
        fall.Art(5.72f, 5.4f, 5);
        // Fall loops until the Land trigger fires. StandUp then plays once for 18 frames with
        // StandUpBehavior attached, and Stood holds, because nothing leads out of it.
        Animator fallAnim = fall.Anim(new RuntimeAnimatorController("Fall").State("Fall", 4 * F, true)
            .State("StandUp", 18 * F, false, new StandUpBehavior()).State("Stood", F, true)
            .On("Fall", "StandUp", "Land").After("StandUp", "Stood"));
        // The falling background and speed lines fall with the boy and go when he has stood up.
        GameObject fallingBg = Obj("falling bg", 0, 0, fall.transform);
        fallingBg.Art(4, 15.36f, -5);
        GameObject line0 = Obj("speed line 0", 0, 0, fallingBg.transform);
        // The two speed lines name each other as nextLine, but only the first one starts active.
        GameObject line1 = Obj("speed line 1", 0, 0, fallingBg.transform, active: false);
        line0.Art(3, 15, -4);
        line1.Art(3, 15, -4);
        line0.Add<SpeedLineBehavior>(s => s.nextLine = line1);
        line1.Add<SpeedLineBehavior>(s => s.nextLine = line0);
        GameObject ball = Obj("energy ball", -1.2f, 8, active: false);
        ball.Art(1, 1, 6);
        // Built like the fall controller and driven by the same Land trigger name, so one name can
        // set off both.
        Animator ballAnim = ball.Anim(new RuntimeAnimatorController("EnergyBall").State("Fall", 4 * F, true)
            .State("EnergyBallSmallLand", 6 * F, false, new EnergyBallSmallLandBehavior()).State("Gone", F, true)
            .On("Fall", "EnergyBallSmallLand", "Land").After("EnergyBallSmallLand", "Gone"));

        GameObject ghost = Obj("ghost", 4.471f, -3.12f, active: false);
        // A scale of 0.55 shows the 2-unit art at 1.1 units.
        ghost.transform.localScale = new Vector3(0.55f, 0.55f, 1);
        ghost.Art(2, 2, 6);
        Animator ghostAnim = ghost.Anim(new RuntimeAnimatorController("Ghost").State("Still", 6 * F, true)
            .State("Move", 6 * F, true).State("MoveToStill", 3 * F, false, new GhostMoveToStillBehavior())
            .On("Still", "Move", "Move").On("Move", "MoveToStill", "Stop").After("MoveToStill", "Still"));
        ghost.Add<GhostController>();
        // Placed 2.03 units left of the spike at 18.13. Its 24-frame Shock state (2 seconds) does
        // not loop and ends in Done.
        GameObject shock = Obj("ghost shock", 16.1f, -3.12f, active: false);
        shock.Art(1.2f, 1.2f, 6);
        shock.Anim(new RuntimeAnimatorController("GhostShock").State("Shock", 24 * F, false, new GhostShockBehavior())
            .State("Done", F, true).After("Shock", "Done"));

        GameObject crow = Obj("crow", 20.5f, -2.6f);
        crow.Art(1.5f, 1.2f, 4);
        // Bark and Flyoff can start from any state. Bark returns to Idle, but Flyoff ends in Gone,
        // which has no way out.
        Animator crowAnim = crow.Anim(new RuntimeAnimatorController("Crow").State("Idle", F, true).State("Blink", 3 * F)
            .State("Bark", 12 * F, false, new CrowBarkBehavior()).State("Flyoff", 12 * F, false, new CrowFlyOffBehavior())
            .State("Gone", F, true).On("Idle", "Blink", "Blink").After("Blink", "Idle").On("Any", "Bark", "Bark")
            .After("Bark", "Idle").On("Any", "Flyoff", "Flyoff").After("Flyoff", "Gone"));

        // Only the spike itself gets the kick and shrink behaviours; the two shadows pass null and
        // get none.
        Animator spike = Spike("spike", 18.13f, -5.3f, new SpikeKickBehavior(), new SpikeShrinkBehavior());
        Animator spikeShadow = Spike("spike shadow", 18.13f, -6.7f);
        Animator spikeShadow2 = Spike("spike shadow 2", 18.9f, -6.7f);
        // Starts inactive, with the same place and 1.6 by 2 size as the spike's art.
        GameObject spikeCollider = Obj("spike collider", 18.13f, -5.3f, layer: BackgroundObject, active: false);
        spikeCollider.Box(1.6f, 2);
        ClickHandlerSpike spikeClick = spikeCollider.Add<ClickHandlerSpike>(c =>
        {
            // interactiveAnim must match the name of a boy controller state exactly.
            // InteractiveKick is one of the Interactive states, each fired by a trigger of its own
            // name from Any. The offset and range are the same as the door handler's.
            c.needPlayerBeClose = true; c.targetPosOffset = -1.6f; c.activeRange = 0.6f; c.interactiveAnim = "InteractiveKick";
        });

        GameObject lamp = Obj("lamp", 32.85f, 5.6f);
        lamp.Art(1.2f, 1.6f, 3);
        Animator lampAnim = lamp.Anim(new RuntimeAnimatorController("Lamp").State("Swing", 24 * F, true));
        // Disabled, so the Swing loop does not run until something enables the animator.
        lampAnim.enabled = false;
        // An inactive circle of radius 0.8 centred on the lamp's 1.2 by 1.6 art. It hands the
        // level manager a method name as a string, so that name and the method must stay in step.
        GameObject lampCollider = Obj("lamp collider", 32.85f, 5.6f, layer: BackgroundObject, active: false);
        lampCollider.Circle(0.8f);
        lampCollider.Add<ClickHandlerCallLevelManger>(c => { c.funcName = "OnLampClicked"; c.useCustomCursor = true; });
        GameObject flyToLamp = Obj("ghost fly to lamp", 27.4f, -3.12f, active: false);
        flyToLamp.Art(1, 1, 6);

        // At x 38, beyond the camera's maximum of 30.
        GameObject tower = Obj("tower", 38, 2, active: false);
        tower.Art(4, 12, -2);
        GameObject doorOpenLight = Obj("door open light", 32.6f, -3.9f, active: false);
        doorOpenLight.Art(2.4f, 4.6f, 3);
        GameObject lightOnGround = Obj("light on ground", 32.6f, -6.9f, active: false);
        lightOnGround.Art(6, 1, 1);
        // Starts at the door's x and at the boy's y of -4.2. It plays Leaving for 12 frames, then
        // rests in Left, which carries LeaveBehavior.
        GameObject leave = Obj("boy leaving", 32.6f, -4.2f, active: false);
        leave.Art(5.72f, 5.4f, 5);
        leave.Anim(new RuntimeAnimatorController("Leave").State("Leaving", 12 * F).State("Left", F, true, new LeaveBehavior())
            .After("Leaving", "Left"));
        // A trigger strip 0.6 right of the door, watching the boy's own object through
        // EdgeDetectorBehavior.
        GameObject edge = Obj("leave edge", 33.2f, -4.2f);
        edge.Box(0.6f, 4.6f, 0, 0, true);
        EdgeDetectorBehavior edgeDetector = edge.Add<EdgeDetectorBehavior>(e => e.obj = boy.gameObject);
        // The shadow's offsets from the boy and the leave animation are local to this root.
        GameObject shadow = Obj("boy shadow", 0, 0, Obj("shadow root", 32.557f, 3.6f).transform, active: false);
        shadow.Art(5.72f, 5.4f, 2);
        shadow.Add<Level0PlayerShadowBehavior>(s =>
        {
            s.playerRd = boy.GetComponent<SpriteRenderer>(); s.player = boy;
            s.lightOnGround = lightOnGround.GetComponent<SpriteRenderer>(); s.playerLeave = leave.GetComponent<SpriteRenderer>();
        });

        GameObject door = Obj("door", 32.6f, -3.9f, layer: BackgroundObject);
        door.Art(2.4f, 4.6f, 2);
        door.Box(2.4f, 4.6f);
        door.Sound();
        // Open, OpenLight and Close can each start from any state. Only Close leads back to
        // Closed; the other two stay in their last state.
        door.Anim(new RuntimeAnimatorController("Door").State("Closed", F, true).State("Open", 6 * F).State("OpenLight", 6 * F)
            .State("Close", 6 * F).On("Any", "Open", "Open").On("Any", "OpenLight", "OpenLight").On("Any", "Close", "Close")
            .After("Close", "Closed"));
        door.Add<ClickHandlerLevel0Door>(c =>
        {
            c.needPlayerBeClose = true; c.targetPosOffset = -1.6f; c.activeRange = 0.6f;
            c.leaveAnim = leave; c.player = boy; c.leaveCollider = edgeDetector;
            c.lightOnGround = lightOnGround; c.playerShadow = shadow;
            c.sfxOpen = Clip("door open"); c.sfxClose = Clip("door close");
        });

        // Placed above the spike (18.13). Like every hand from Common.Hand, it starts inactive.
        HandController hand = Common.Hand("level hand", 18.13f, -3.35f);

        GameObject manager = Obj("LevelManager");
        manager.Sound();
        var level = manager.Add<LevelManagerLevel0>(m =>
        {
            // No playerMaxPos is set, so the boy's right-hand limit is left at the field's
            // default.
            m.cameraMinPos = 0; m.cameraMaxPos = 30; m.playerMinPos = -6;
            m.screenFader = fader;
        });
        // These two lines complete the two-way link between the boy and the level manager.
        boy.levelManager = level;
        level.player = boy;
        level.ball = ballAnim; level.fallAnim = fallAnim;
        level.ghost = ghostAnim; level.ghostShock = shock;
        // The crow's sounds get a source object of their own rather than the manager's.
        level.crow = crowAnim; level.crowAudio = Obj("crow sound").Sound();
        level.crowBark = Clip("crow bark"); level.crowFly = Clip("crow fly");
        level.spike = spike; level.spikeShadow = spikeShadow; level.spikeShadow2 = spikeShadow2; level.spikeCollider = spikeClick;
        level.lamp = lampAnim; level.lampCollider = lampCollider; level.ghostFlyToLamp = flyToLamp;
        // The candle stands left of the door. The other three lights sit in a column at the door's
        // x, from above it (-1.2) down to its front (-6.2).
        level.candleLight = Light("candle light", 30.8f, 1.5f);
        level.lightOnDoor = Light("light on door", 32.6f, -1.2f);
        level.lightInDoor = Light("light in door", 32.6f, -3.9f);
        level.lightFrontDoor = Light("light front door", 32.6f, -6.2f);
        level.tower = tower; level.doorOpenLight = doorOpenLight;
        level.moviePlayer = movie;
        level.openingMovieTexture = new MovieTexture { name = "opening movie" };
        level.towerMovieTexture = new MovieTexture { name = "tower movie" };
        // Each is a silent mono clip at 44100 samples a second, so the 42-second fall music holds
        // 1,852,200 samples.
        level.fallBGM = Clip("fall music", 42); level.levelBGM = Clip("level0 music", 60); level.towerMovieBGM = Clip("tower music", 31);
        level.sfxAudio = Obj("sfx").Sound();
        level.hitLanternSFX = Clip("hit lantern"); level.boyKickSFX = Clip("boy kick");
        level.spikeDisappearSFX = Clip("spike disappear"); level.lightOn = Clip("light on");
        // The only source in this scene built to loop and play on awake, so the pad starts as soon
        // as the scene loads.
        level.pad = Obj("pad").Sound("pad", 60, true, true);
        level.hand = hand;
    }

    // The spike and its shadows: kicked, then shrunk away; behaviours only on the spike itself.
    static Animator Spike(string name, float x, float y, StateMachineBehaviour kick = null, StateMachineBehaviour shrink = null)
    {
        GameObject spike = Obj(name, x, y);
        spike.Art(1.6f, 2, 3);
        // With no behaviour given, an empty array goes in, so the shadows' Kick and Shrink states
        // run bare. Kicked and Gone hold until the next trigger.
        return spike.Anim(new RuntimeAnimatorController(name).State("Idle", F, true)
            .State("Kick", 6 * F, false, kick == null ? new StateMachineBehaviour[0] : new[] { kick }).State("Kicked", F, true)
            .State("Shrink", 6 * F, false, shrink == null ? new StateMachineBehaviour[0] : new[] { shrink }).State("Gone", F, true)
            .On("Any", "Kick", "Kick").After("Kick", "Kicked").On("Any", "Shrink", "Shrink").After("Shrink", "Gone"));
    }

    // A light that starts faded out and fades in when the lamp is lit.
    static GameObject Light(string name, float x, float y)
    {
        GameObject light = Obj(name, x, y);
        // Sorting order 4 draws the light above the door (2) and the lamp (3).
        light.Art(2, 2, 4);
        return light;
    }
}
