// Scene 7, Level 4: the pet jumps up by the stool to the ledge (layer 6) over five drawers.
// Passing an enemy trigger opens a drawer with a bird or a thorn; in the lit gap the pet falls
// unless the still boy's shadow covers it; the unicorn horn at the ledge's end clears the level
// and opens the door for both. Clickable colliders are triggers so falling bodies pass them.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static class Level4Scene
{
    const float Ledge = -1f; // the pet's height on the ledge

    public static void Build()
    {
        Common.Manager();
        Common.Camera();
        var material = new Material(Shader.Find("Wall Combine"));

        // Boy and pet Start before the manager; it is set on them at the end.
        PlayerController boy = Common.Boy(-11, null);
        boy.gameObject.Add<CombineTexture>(c => { c.material = material; c.index = 2; });
        PetController pet = Common.Pet(-10, -5.6f, null, boy);
        pet.GetComponent<Rigidbody2D>().gravityScale = 3;

        // Falls and drops end below the pet's built height; it rests a little lower on the ground.
        Obj("ground", 0, -7.35f).Box(60, 1);
        GameObject edge = Obj("shadowCollider", 0, Ledge - 1.02f);
        edge.Add<EdgeCollider2D>(e => { e.points = new[] { new Vector2(-15, 0), new Vector2(15, 0) }; e.enabled = false; });

        GameObject shadow = Obj("player shadow");
        shadow.Art(5.72f, 5.4f, 1);
        shadow.Box(3, 3, 0, 1.5f, true);
        shadow.Add<PlayerShadowBehavior>(s =>
        {
            s.player = boy.gameObject;
            s.iSprite = Blank("shadow idle", 5.72f, 5.4f);
            s.ssSprites = Frames("shadow small step", 3);
            s.i2wSprites = Frames("shadow idle to walk", 2);
            s.wSprites = Frames("shadow walk", 8);
            s.w2iSprites = Frames("shadow walk to idle", 3);
        });
        shadow.Add<CombineTexture>(c => { c.material = material; c.index = 3; });

        GameObject eye = Obj("eyeball", -8, 4);
        eye.Art(1.2f, 1.2f, 2);
        Animator eyeAnim = eye.Anim(Controllers.OneShot("EyeBlink", "Blink", 3 * Controllers.Frame));
        GameObject pupil = Obj("pupil", 0, 0, eye.transform);
        pupil.Art(0.4f, 0.4f, 3);
        Rigidbody2D pupilBody = pupil.Add<Rigidbody2D>(b => { b.gravityScale = 0; b.mass = 10; });
        eye.Add<EyeballBehavior>(e => { e.player = boy; e.pet = pet; e.animator = eyeAnim; e.rb = pupilBody; e.tf = pupil.transform; });

        // Up from the floor: the stool (layer 3), the ledge (layer 6); landings at x -6.5. Each click
        // area hides on landing and shows the other, so after any drop the pet climbs again.
        GameObject stool = Obj("stool", -6.5f, -3.8f, layer: PetBackgroundObject);
        stool.Art(1.5f, 1, 1);
        stool.Box(1.5f, 1, 0, 0, true);
        GameObject ledge = Obj("ledge", -6.5f, Ledge + 0.5f, layer: PetBackgroundObject, active: false);
        stool.Add<PetClickHandlerLadder>(l => { l.layer = 3; l.landPos = new Vector2(-7.55f, -0.18f); l.target = ledge; });
        ledge.Box(2, 1.5f, 0, 0, true);
        ledge.Add<PetClickHandlerLadder>(l => { l.layer = 6; l.landPos = new Vector2(-7.55f, 3.07f); l.target = stool; });

        GameObject feather = Prefab("feather", 0.4f, 0.6f, null);
        feather.transform.eulerAngles = new Vector3(0, 0, 30);
        feather.Add<FeatherBehavior>(f => { f.appearDistance = 0.6f; f.appearTime = 0.5f; f.rotateTime = 0.02f; f.range = 0.1f; f.moveTime = 0.5f; });
        GameObject plant = Prefab("plant", 0.8f, 0.8f, Enemy("Plant", 6, "Grown", 4, new ThornDisappearBehavior()));
        GameObject bird = Prefab("bird", 1, 0.8f, new RuntimeAnimatorController("Bird").State("Appear", 6 * Controllers.Frame)
            .State("Fly", 4 * Controllers.Frame, true, new BirtFlyBehavior()).After("Appear", "Fly"));
        bird.Circle(0.25f).isTrigger = true;
        bird.Add<BirdBehavior>(b => { b.moveTime = 0.25f; b.disappearDistance = 1; b.disappearSpeed = 2; });
        GameObject thorn = Prefab("thorn", 0.6f, 1.2f, Enemy("Thorn", 6, "Grown", 8));
        thorn.Box(0.4f, 0.6f, 0, 0.3f, true);
        thorn.Add<ThornBehavior>();
        foreach (GameObject p in new[] { feather, plant, bird, thorn }) Host.MakeAsset(p);

        var drawers = new List<GameObject>();
        string[] reach = { "High", "Mid", "Low", "Mid", "High" };
        float[] height = { -2.7f, -3.6f, -4.5f, -3.6f, -2.7f };
        var drawerAnim = new RuntimeAnimatorController("Drawer").State("Closed", Controllers.Frame, true)
            .State("Open", 4 * Controllers.Frame).State("Opened", Controllers.Frame, true).State("Closing", 4 * Controllers.Frame)
            .On("Any", "Open", "Play").After("Open", "Opened").On("Any", "Closing", "Close").After("Closing", "Closed");
        for (int i = 0; i < 5; i++)
        {
            GameObject drawer = Obj("drawer " + i, -1.5f + 1.5f * i, height[i], layer: BackgroundObject);
            drawer.Art(1.2f, 0.7f, 2);
            drawer.Box(1.2f, 0.7f, 0, 0, true);
            drawer.Anim(drawerAnim);
            int n = i;
            drawer.Add<ClickHandlerDrawer>(d =>
            {
                d.needPlayerBeClose = true; d.targetPosOffset = -1; d.activeRange = 0.3f;
                d.interactiveAnim = "InteractiveDrawer" + reach[n];
                d.feather = feather; d.plant = plant; d.bird = bird; d.thorn = thorn;
                d.featherOffset = new Vector3(0, 0.5f, 0); d.plantOffset = new Vector3(0, 0.5f, 0);
            });
            drawers.Add(drawer);
        }

        // Zone triggers: their timers lie past any play.
        Obj("bird trigger", -2.5f, Ledge).Box(1, 2, 0, 0, true).gameObject.Add<EnemyTriggerBehavior>(t =>
        {
            t.enemyLevel = 1; t.triggerBird = true; t.drawer = 0; t.invokeTime = 3600;
            t.birdPosition = new Vector3(4, Ledge + 0.7f, 0); t.birdEndPosOffset = new Vector2(-12, 0);
        });
        Obj("thorn trigger", 0, Ledge).Box(1, 2, 0, 0, true).gameObject.Add<EnemyTriggerBehavior>(t =>
        {
            t.enemyLevel = 2; t.triggerThorn = true; t.drawer = 3; t.invokeTime = 3600;
            t.thornPosition = new Vector3(1.8f, Ledge - 0.2f, 0);
        });
        EdgeDetectorBehavior warning = Detector("warning area", 4.25f, Ledge, 1.5f, 2, pet.gameObject);

        GameObject horn = Obj("unicorn horn", 7.8f, Ledge + 0.2f);
        horn.Art(0.6f, 1.2f, 2);
        horn.Box(0.6f, 1.2f, 0, 0, true);
        horn.Add<Rigidbody2D>(b => b.gravityScale = 0);
        horn.Add<HingeJoint2D>();
        horn.Add<ObjectState>();
        UnicornHornBehavior hornScript = horn.Add<UnicornHornBehavior>(h => h.obj = pet.gameObject);

        // The door, open to both once the horn is satisfied.
        GameObject boyLeave = Obj("boy leave", 10, -4.2f, active: false);
        boyLeave.Art(5.72f, 5.4f, 5);
        boyLeave.Anim(Controllers.Leave("BoyLeave", new LeaveBehavior()));
        EdgeDetectorBehavior boyEdge = Detector("boy edge", 10, -4.2f, 0.5f, 4, boy.gameObject);
        GameObject door = Obj("door", 9, -4.5f, layer: BackgroundObject);
        door.Circle(1, false).isTrigger = true;
        door.Add<ClickHandlerCenterExit>(c => { c.player = boy; c.leaveAnim = boyLeave; c.leaveCollider = boyEdge; });
        door.Add<SatisfiedHandlerEnableObject>(s => { s.targets = new List<GameObject> { horn }; s.useSatisfied = true; s.enableCollider = true; });
        GameObject petDoor = Common.PetExit(pet, 9, -5.6f);
        petDoor.Circle(0.8f, false).isTrigger = true;
        petDoor.Add<SatisfiedHandlerEnableObject>(s => { s.targets = new List<GameObject> { horn }; s.useSatisfied = true; s.enableCollider = true; });

        LevelManagerLevel4 level = Obj("LevelManager").Add<LevelManagerLevel4>(m =>
        {
            m.cameraMinPos = 0; m.cameraMaxPos = 0;
            m.playerMinPos = -6; m.playerMaxPos = 10; m.petMinPos = -8; m.petMaxPos = 8;
            m.player = boy;
            m.petObj = pet.gameObject;
            m.playerShadow = shadow.Add<EdgeDetectorBehavior>(d => d.obj = pet.gameObject);
            m.warningArea = warning; m.unicornHorn = hornScript; m.shadowCollider = edge;
            m.drawers = drawers;
            m.shadowMask = Blank("shadow mask", 20.48f, 15.36f); m.material = material;
            m.showShadowMinPos = -3; m.showShadowMaxPos = 7;
        });
        boy.levelManager = level;
        pet.levelManager = level;
        // Built after the level manager, so the button's Start runs after the level's has set the pet up.
        Common.SwitchButton();
    }

    static List<Sprite> Frames(string name, int count)
    {
        var list = new List<Sprite>();
        for (int i = 0; i < count; i++) list.Add(Blank(name + " " + i, 5.72f, 5.4f));
        return list;
    }

    static GameObject Prefab(string name, float w, float h, RuntimeAnimatorController anim)
    {
        GameObject go = Obj(name);
        go.Art(w, h, 4);
        if (anim != null) go.Anim(anim);
        return go;
    }

    // Grows, stays, and on Disappear leaves.
    static RuntimeAnimatorController Enemy(string name, int grow, string stay, int gone, params StateMachineBehaviour[] onGone) =>
        new RuntimeAnimatorController(name).State("Grow", grow * Controllers.Frame).State(stay, Controllers.Frame, true)
            .State("Disappear", gone * Controllers.Frame, false, onGone).State("Gone", Controllers.Frame, true)
            .After("Grow", stay).On("Any", "Disappear", "Disappear").After("Disappear", "Gone");

    static EdgeDetectorBehavior Detector(string name, float x, float y, float w, float h, GameObject watched)
    {
        GameObject go = Obj(name, x, y);
        go.Box(w, h, 0, 0, true);
        return go.Add<EdgeDetectorBehavior>(d => d.obj = watched);
    }
}
