// Scene 8, Level 6: the piano with its note, sucker and seven tubes, the chair the pet sits on to
// be sucked in and spat out with a singing clone, the handle that spins the note, the music sheet
// stand where the boy directs the singers, and the cat statue whose handle turns until the song
// is right, then lets the boy leave; the pet leaves by its exit. The boy and pet walk in from the
// left; the switch button and a hint manager are there.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static class Level6Scene
{
    // The tube (1-7, left to right) that each note (0-6) spits from.
    static readonly int[] TubeOfNote = { 3, 7, 2, 6, 1, 5, 4 };

    public static void Build()
    {
        Common.Manager();
        Common.Camera();
        PlayerController boy = Common.Boy(-10, null);
        PetController pet = Common.Pet(-11, -5.7f, null, boy);
        // The hint manager's clip starts its timer by event as the scene starts.
        GameObject hints = Obj("hints");
        hints.Anim(new RuntimeAnimatorController("Hints").State("Start", Controllers.Frame).Event("Start", 0, "StartTimer"));
        hints.Add<HintManager>();

        var parts = new List<GameObject>();
        GameObject piano = Obj("piano", -6, -2);
        piano.Art(7, 6, 1);
        parts.Add(piano);
        var candles = new List<GameObject>();
        foreach (float x in new[] { -9.2f, -2.8f })
        {
            GameObject candle = Obj("piano candle", x, 1.6f);
            candle.Art(0.4f, 1, 2);
            candles.Add(candle);
        }
        GameObject shaking = Obj("piano shaking", -6, -2, active: false);
        shaking.Art(7, 6, 1);
        Animator shakingAnim = shaking.Anim(Controllers.OneShot("PianoShaking", "Trigger", 12 * Controllers.Frame, new PianoShakingBehavior()));

        GameObject panel = Obj("note panel", -6, 3.5f);
        panel.Art(1.2f, 2, 2);
        panel.Add<NotePanelShakingBehavior>(p => p.shakeAnim = shaking);
        GameObject noteObj = Obj("note", 0, -1.41f, panel.transform);
        noteObj.Art(0.8f, 0.8f, 3);
        noteObj.Anim(Controllers.OneShot("Spin", "Spin", 6 * Controllers.Frame, new NoteSpinBehavior()));
        var notes = new List<Sprite>();
        for (int i = 0; i < 7; i++) notes.Add(Blank("note " + i, 0.8f, 0.8f));
        NoteBehavior note = noteObj.Add<NoteBehavior>(n => n.noteList = notes);

        var tubes = new List<Animator>();
        var holes = new List<GameObject>();
        var sounds = new List<AudioClip>();
        for (int i = 0; i < 7; i++)
        {
            int k = TubeOfNote[i];
            GameObject tube = Obj("tube " + k, -9.2f + 0.8f * k, 3);
            tube.Art(0.5f, 2, 2);
            tubes.Add(tube.Anim(Controllers.OneShot("Tube" + k, "Spit", 8 * Controllers.Frame, new SpitBehavior())));
            holes.Add(Obj("hole " + k, 0, -1.5f, tube.transform));
            sounds.Add(Clip("note sing " + i));
        }

        GameObject sucker = Obj("sucker", -0.2f, -2.2f);
        sucker.Art(1.2f, 2, 2);
        Animator suckerAnim = sucker.Anim(Controllers.OneShot("Sucker", "Suck", 54 * Controllers.Frame, new SuckerBehavior()));

        // The pet lands on the seat with its figure at the chair's x. The seat's body is heavy:
        // the level's push on it has no spring to undo it here.
        GameObject chair = Obj("chair", -0.2f, -5.2f, layer: PetBackgroundObject);
        chair.Art(1.6f, 2.2f, 2);
        BoxCollider2D chairBox = chair.Box(1.6f, 1.6f, trigger: true);
        chair.Add<PetClickHandlerChair>(c => { c.layer = 1; c.landPos = new Vector2(-1.25f, -0.53f); });
        GameObject top = Obj("chair top", -0.2f, -4.4f);
        top.Art(1.6f, 0.3f, 2);
        Rigidbody2D topBody = top.Add<Rigidbody2D>(b => { b.gravityScale = 0; b.mass = 1e6f; });
        top.Add<ChairTopHandler>();

        GameObject stand = Obj("music sheet stand", 1.2f, -4.5f, layer: BackgroundObject);
        stand.Art(0.6f, 2.5f, 2);
        stand.Box(0.6f, 2.5f);
        var standClick = stand.Add<ClickHandlerMusicSheetStand>(c => { c.needPlayerBeClose = true; c.targetPosOffset = 0.8f; c.activeRange = 0.3f; });

        GameObject handle = Obj("piano handle", 2.9f, -3.5f, layer: BackgroundObject);
        handle.Art(0.5f, 1.2f, 2);
        handle.Box(0.5f, 1.2f);
        var handleClick = handle.Add<ClickHandlerPianoHandle>(c => { c.needPlayerBeClose = true; c.targetPosOffset = 1; c.activeRange = 0.3f; });

        GameObject cat = Obj("cat statue", 8.6f, -4.5f, layer: BackgroundObject);
        cat.Art(1.2f, 3, 2);
        cat.Box(1.2f, 3);
        cat.Sound("cat music", 4);
        Animator catAnim = cat.Anim(Controllers.OneShot("CatStatue", "Trigger", 24 * Controllers.Frame));
        ObjectState catState = cat.Add<ObjectState>();
        var catClick = cat.Add<ClickHandlerCatStatue>(c =>
        {
            c.needPlayerBeClose = true; c.targetPosOffset = -1.1f; c.activeRange = 0.3f; c.catStatue = catAnim; c.target = cat;
        });
        GameObject catHandle = Obj("cat handle", 8, -4);
        catHandle.Art(0.4f, 0.4f, 3);
        GameObject handleHole = Obj("handle hole", 8, -4);
        handleHole.Art(0.3f, 0.3f, 2);

        GameObject door = Obj("right door", 12, -3.5f);
        door.Art(3, 5, 1);
        Animator doorAnim = door.Anim(Controllers.OneShot("DoorMusic", "Music", 24 * Controllers.Frame));

        // The pet's exit at its right limit, open once the cat statue is satisfied.
        GameObject petExit = Common.PetExit(pet, 9, -5.7f);
        petExit.Circle(0.8f, false).isTrigger = true;
        petExit.Add<SatisfiedHandlerEnableObject>(s => { s.targets = new List<GameObject> { cat }; s.useSatisfied = true; s.enableCollider = true; });

        GameObject manager = Obj("LevelManager");
        var level = manager.Add<LevelManagerLevel6>(m =>
        {
            m.cameraMinPos = 0; m.cameraMaxPos = 3;
            m.playerMinPos = -7; m.playerMaxPos = 13;
            m.petMinPos = -10; m.petMaxPos = 8;
        });
        boy.levelManager = level;
        pet.levelManager = level;
        // Built after the level manager, so the button's Start runs after the level's has set the pet up.
        Common.SwitchButton();
        level.player = boy;
        level.petObj = pet.gameObject;
        level.chair = chairBox;
        level.chairRb = topBody;
        level.note = note;
        level.sucker = suckerAnim;
        level.pianoShaking = shakingAnim;
        level.pianoParts = parts;
        level.pianoCandles = candles;
        level.tubeList = tubes;
        level.holeList = holes;
        level.audioList = sounds;
        level.handle = handleClick;
        level.pullHandle = Performer("pull handle", 1.73f, new PullHandleBehavior());
        level.stand = standClick;
        level.directMusic = Performer("direct music", 4.16f, new DirectMusicBehavior());
        level.wave = Performer("wave", 0, new WaveBehavior());
        level.catClick = catClick;
        level.catStatue = catState;
        level.catHandle = catHandle;
        level.handleHole = handleHole;
        level.rotateHandle = Performer("rotate handle", 9.66f, new RotateHandleBehavior());
        level.rightDoor = doorAnim;
    }

    // An animation that stands in for the boy (hidden meanwhile): off until the level turns it on
    // and triggers it; leaving its state calls the level back.
    static Animator Performer(string name, float x, StateMachineBehaviour back)
    {
        GameObject anim = Obj(name, x, -4.2f, active: false);
        anim.Art(5.72f, 5.4f, 5);
        return anim.Anim(Controllers.OneShot(name, "Trigger", 24 * Controllers.Frame, back));
    }
}
