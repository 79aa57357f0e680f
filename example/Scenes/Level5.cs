// Scene 4, Level 5: the boy climbs in up the stairs; the wind blows every 6 s, flickering the
// candles, and the second gust (or a click) drops the wood. The broken stuff plays the story
// movie (S skips it), after which the pet stands with the boy and the switch button appears.
// Both leave on the right for the demo's end. The storyboard waits for a caller.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static class Level5Scene
{
    public static void Build()
    {
        Common.Manager();
        Common.Camera();
        ScreenFader fader = Common.Fader();
        // Boy and pet Start before the manager; it is set on them at the end.
        PlayerController boy = Common.Boy(-4, null);
        PetController pet = Common.Pet(5.5f, -5.6f, null, boy);
        pet.gameObject.SetActive(false);
        // Left of the switch button for the camera at x 4, where the story's end leaves it.
        HandController hand = Common.Hand("switch hand", 11.9f, 5.9f);

        GameObject upstairs = Obj("upstairs", -4, -3, active: false);
        upstairs.Art(4, 6, 5);
        upstairs.Anim(new RuntimeAnimatorController("Upstairs").State("Climb", 16 * Controllers.Frame, false, new WalkUpstairsBehavior())
            .State("Done", Controllers.Frame).After("Climb", "Done"));
        Animator wind = Obj("wind", 0, 3).Anim(Controllers.OneShot("Blow", "Blow", 12 * Controllers.Frame));
        Animator left = Obj("left candle", -3, -1).Anim(Controllers.OneShot("Flicker", "Wind", 8 * Controllers.Frame));
        Animator right = Obj("right candle", 3, -1).Anim(Controllers.OneShot("Flicker", "Wind", 8 * Controllers.Frame));
        GameObject wood = Obj("wood", 2, 4, layer: BackgroundObject);
        wood.Art(1.5f, 0.5f, 2);
        wood.Box(1.5f, 0.5f, 0, 0, true);
        Animator woodDrop = wood.Anim(new RuntimeAnimatorController("Wood").State("Drop", 6 * Controllers.Frame)
            .State("Down", Controllers.Frame, true).After("Drop", "Down"));
        woodDrop.enabled = false;
        wood.Add<ClickHandlerCallLevelManger>(c => { c.funcName = "OnWoodClick"; c.useCustomCursor = true; });

        GameObject weakPet = Obj("weak pet", 9, -6.2f);
        weakPet.Art(2.4f, 1, 3);
        GameObject shadow = Obj("shadow", 9, -6.7f);
        shadow.Art(3, 0.4f, 1);
        GameObject stuff = Obj("broken stuff", 9, -5, layer: BackgroundObject);
        stuff.Art(2, 2, 2);
        stuff.Box(2, 2, 0, 0, true);
        stuff.Add<ClickHandlerBrokenStuff>();
        GameObject sideStuff = Obj("side stuff", 14, -5, active: false);
        sideStuff.Art(2, 2, 2);
        GameObject movie = Obj("movie player", 150, 0, active: false);
        movie.Add<MeshRenderer>();

        GameObject door = Obj("door", 11, -4.5f, layer: BackgroundObject);
        door.Box(1.5f, 4, 0, 0, true);
        door.Add<ClickHandlerExit>(e => { e.needPlayerBeClose = true; e.activeRange = 0.5f; });
        Common.PetExit(pet, 12.5f, -5.6f).Box(1.5f, 1.5f, 0, 0, true);

        StoryboardBehavior storyboard = Storyboard();

        GameObject manager = Obj("LevelManager");
        manager.Sound("story sound", 45);
        // The looping music plays from the start; the level starts the rest.
        AudioSource Audio(string name, float seconds, bool loop) => Obj(name, 0, 0, manager.transform).Sound(name, seconds, loop, loop);
        LevelManagerLevel5 level = manager.Add<LevelManagerLevel5>(m =>
        {
            m.cameraMinPos = 0; m.cameraMaxPos = 4;
            m.playerMinPos = -6; m.playerMaxPos = 9; m.petMinPos = -8; m.petMaxPos = 12;
            m.player = boy; m.screenFader = fader;
            m.pet = pet.gameObject; m.wind = wind; m.woodDrop = woodDrop; m.leftCandle = left; m.rightCandle = right;
            m.weakPet = weakPet; m.shadow = shadow; m.stuff = stuff; m.sideStuff = sideStuff;
            m.storyBoardScript = storyboard; m.moviePlayer = movie; m.movieTexture = new MovieTexture { name = "story movie" };
            m.hand = hand; m.upstairsAnim = upstairs;
            m.bgm = Audio("bgm", 60, true); m.leadPad = Audio("lead pad", 60, true);
            m.windSFX = Audio("wind", 2, false); m.woodSFX = Audio("wood", 1, false);
            m.leadAfterMovie = Clip("lead after movie", 60);
        });
        boy.levelManager = level;
        pet.levelManager = level;
        // Built after the level manager, so the button's Start runs after the level's has set the pet up.
        Common.SwitchButton();
    }

    // Three cuts over a background: the first's cloud moves and fades in, the second's face
    // swaps sprites with its puppet fading the old one out.
    static StoryboardBehavior Storyboard()
    {
        GameObject board = Obj("storyboard");
        GameObject bg = Obj("story background", 0, 0, board.transform);
        bg.Art(20.48f, 15.36f, 50).color = new Color(1, 1, 1, 0);
        var cuts = new List<GameObject>();
        for (int i = 0; i < 3; i++) cuts.Add(Obj("cut " + i, 0, 0, board.transform, active: false));
        GameObject cloud = Obj("cloud", -2, 0, cuts[0].transform);
        cloud.Art(3, 2, 51).color = new Color(1, 1, 1, 0);
        cloud.Add<StoryboardPartBehavior>(p =>
        {
            p.changePos = true; p.endPos = new Vector3(2, 1, 0); p.moveStartTime = 0.5f; p.moveTime = 1; p.isLinear = true;
            p.changeAlpha = true; p.endAlpha = 1; p.alphaTime = 1;
        });
        GameObject puppet = Obj("face puppet", 0, 0, cuts[1].transform);
        puppet.Art(3, 3, 52).color = new Color(1, 1, 1, 0);
        puppet.Add<StoryboardPartBehavior>(p => { p.changeAlpha = true; p.endAlpha = 0; p.alphaTime = 0.5f; });
        GameObject face = Obj("face", 0, 0, cuts[1].transform);
        face.Art(3, 3, 51);
        face.Add<StoryboardPartBehavior>(p =>
        {
            p.changeSprite = true; p.spriteTime = new List<float> { 1, 2 };
            p.spriteList = new List<Sprite> { Blank("face smile", 3, 3), Blank("face cry", 3, 3) };
            p.puppet = puppet;
        });
        Obj("moon", 0, 2, cuts[2].transform).Art(2, 2, 51);
        return board.Add<StoryboardBehavior>(s => { s.bg = bg; s.cuts = cuts; s.cutLength = new List<float> { 2, 3, 2 }; });
    }
}
