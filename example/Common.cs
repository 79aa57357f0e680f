// The objects every level shares: the GameManager, the main camera, the screen fader, the boy
// with his hand, hint and thought bubble, the pet and the switch button. The screen is 20.48 by
// 15.36 world units (an orthographic size of 7.68) at 4:3; the floor is near y -6.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static class Common
{
    public static GameManager Manager() => Obj("GameManager").Add<GameManager>(m =>
    {
        m.gameObject.tag = "GameController";
        m.cursorTex = new Texture2D(43, 57) { name = "hand cursor" };
    });

    public static CameraController Camera(float x = 0)
    {
        GameObject cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(x, 0, -10);
        cam.Add<Camera>(c => c.orthographicSize = 7.68f);
        cam.Add<GUITexture>(g => g.enabled = false);
        cam.Add<SceneLoad>();
        return cam.Add<CameraController>();
    }

    public static ScreenFader Fader()
    {
        GameObject fader = Obj("ScreenFader");
        fader.Add<GUITexture>(g => g.enabled = false);
        return fader.Add<ScreenFader>();
    }

    public static HandController Hand(string name = "hand", float x = 0, float y = 0, bool active = false)
    {
        GameObject hand = Obj(name, x, y, active: active);
        hand.Art(0.9f, 1.1f, 20);
        return hand.Add<HandController>();
    }

    // The boy stands with his sprite centred at x (the figure 2.16 to its left when facing right).
    public static PlayerController Boy(float x, LevelManager level)
    {
        HandController hand = Hand();
        GameObject hint = Obj("hint", 0, 0, layer: UI, active: false);
        hint.Art(1, 1, 20);
        hint.Circle(0.5f).isTrigger = true; // the bulb takes clicks; falling bodies pass it
        hint.Anim(Controllers.Hint());
        HintController hintController = hint.Add<HintController>();

        GameObject boy = Obj("boy", x, -4.2f, layer: Character);
        boy.tag = "Player";
        boy.Art(5.72f, 5.4f, 5);
        boy.Add<PolygonCollider2D>(c => c.offset = new Vector2(-2.16f, -0.2f)).points =
            new[] { new Vector2(-0.7f, -2.3f), new Vector2(0.7f, -2.3f), new Vector2(0.7f, 2.3f), new Vector2(-0.7f, 2.3f) };
        boy.Add<Rigidbody2D>(b => b.gravityScale = 0);
        boy.Anim(Controllers.Boy());
        return boy.Add<PlayerController>(p =>
        {
            p.levelManager = level;
            p.bubble = ThoughtBubble();
            p.selectedTexture = Blank("boy selected", 5.72f, 5.4f);
            p.hand = hand;
            p.hint = hintController;
        });
    }

    // The thought-bubble prefab: two bubble shapes and the icons, one per content type.
    static GameObject ThoughtBubble()
    {
        GameObject bubble = Obj("bubble");
        var shapes = new List<GameObject>();
        for (int i = 0; i < 2; i++)
        {
            GameObject shape = Obj("bubble" + i, 0, 0, bubble.transform, active: false);
            shape.Art(2, 1.5f, 30);
            shape.Anim(Controllers.Bubble());
            shapes.Add(shape);
        }
        var icons = new List<GameObject>();
        foreach (string icon in new[] { "icon lock", "icon question", "icon idea" })
        {
            GameObject iconObj = Obj(icon, 0, 0, bubble.transform, active: false);
            iconObj.Art(0.8f, 0.8f, 31);
            icons.Add(iconObj);
        }
        bubble.Add<BubbleController>(b => { b.bubbles = shapes; b.iconList = icons; });
        return Host.MakeAsset(bubble);
    }

    // The pet (its figure 1.14 right of x when facing right), sharing the boy's hand and hint.
    public static PetController Pet(float x, float y, LevelManager level, PlayerController boy, string name = "pet")
    {
        GameObject pet = Obj(name, x, y, layer: Build.Pet);
        pet.tag = "Pet";
        pet.Art(2.4f, 2.2f, 3);
        var colliders = new List<BoxCollider2D> { pet.Box(1.2f, 1.2f, 1.14f, 0.2f), pet.Box(1.0f, 0.4f, 1.14f, -0.8f) };
        pet.Add<Rigidbody2D>(b => b.gravityScale = 0);
        pet.Sound("pet sing", 1);
        pet.Anim(Controllers.Pet());
        return pet.Add<PetController>(p =>
        {
            p.levelManager = level;
            p.selectedTexture = Blank("pet selected", 2.4f, 2.2f);
            p.colliderList = colliders;
            p.hand = boy.hand;
            p.hint = boy.hint;
        });
    }

    // The pet's exit on its background layer: a click walks the pet out until it touches the edge
    // half a unit on, where the leave animation (PetLeaveBehavior) takes over. The caller gives
    // the exit its click area.
    public static GameObject PetExit(PetController pet, float x, float y)
    {
        GameObject leave = Obj("pet leave", x + 0.5f, y, active: false);
        leave.Art(2.4f, 2.2f, 3);
        leave.Anim(Controllers.Leave("PetLeave", new PetLeaveBehavior()));
        GameObject edge = Obj("pet edge", x + 0.5f, y);
        edge.Box(0.5f, 2, 0, 0, true);
        GameObject exit = Obj("pet exit", x, y, layer: Build.PetBackgroundObject);
        exit.Add<ClickHandlerCenterExitForPet>(c =>
        {
            c.needPetBeClose = false; c.pet = pet; c.leaveAnim = leave;
            c.leaveCollider = edge.Add<EdgeDetectorBehavior>(d => d.obj = pet.gameObject);
        });
        return exit;
    }

    // The switch button at the screen's top right, its front button showing the boy.
    public static SwitchButtonController SwitchButton()
    {
        GameObject root = Obj("switch button", 10.78f, 6.87f, layer: UI);
        var buttons = new List<SwitchButton>();
        foreach (bool front in new[] { true, false })
        {
            GameObject button = Obj(front ? "front button" : "back button", front ? -1.5f : -1.0f, front ? -1.1f : -0.9f, root.transform, UI);
            button.Art(1.2f, 1.2f, front ? 41 : 40);
            GameObject effect = Obj("effect", 0, 0, button.transform, active: false);
            effect.Art(1.5f, 1.5f, 42);
            effect.Anim(new RuntimeAnimatorController("SwitchEffect").State("Effect", 8 * Controllers.Frame, false, new SwitchButtonEffectBehavior())
                .State("Done", Controllers.Frame).After("Effect", "Done"));
            buttons.Add(button.Add<SwitchButton>(b =>
            {
                b.boyTex = Blank("switch boy", 1.2f, 1.2f);
                b.petTex = Blank("switch pet", 1.2f, 1.2f);
                b.isAtFront = front;
                b.effect = effect;
            }));
        }
        root.Box(1.6f, 1.6f, -1.3f, -1.0f);
        root.Sound();
        return root.Add<SwitchButtonController>(s =>
        {
            s.frontButton = buttons[0];
            s.backButton = buttons[1];
            s.clickSFX = Clip("switch click", 0.3f);
            s.effectSFX = Clip("switch effect", 0.8f);
        });
    }
}
