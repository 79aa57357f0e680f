// Scene 5, the demo's end: background, thank-you and picture fade in; the click collider (shown
// at 7.5 s) goes back to the menu; a link below the picture opens in the browser.
using UnityEngine;
using static Build;

public static class LevelDemoEndScene
{
    public const string Link = "https://example.org/";

    public static void Build()
    {
        Common.Manager();
        Common.Camera();
        ScreenFader fader = Common.Fader();
        GameObject bg = Obj("bg");
        bg.Art(20.48f, 15.36f, -10);
        GameObject thankYou = Obj("thank you", 0, 2);
        thankYou.Art(8, 2, 5);
        GameObject pic = Obj("pic", 0, -2);
        pic.Art(8, 5, 4);
        GameObject back = Obj("click collider", 0, 0, layer: UI, active: false);
        back.Box(20.48f, 12);
        back.Add<ClickHandlerCallLevelManger>(c => { c.funcName = "BackToMenu"; c.useCustomCursor = true; });
        GameObject link = Obj("link", 0, -6.8f, layer: UI);
        link.Art(6, 0.8f, 6);
        link.Box(6, 0.8f);
        link.Add<ClickHandlerLink>(c => c.link = Link);
        GameObject manager = Obj("LevelManager");
        manager.Sound("demo end music", 30, true, true);
        manager.Add<LevelManagerLevelDemoEnd>(m =>
        {
            m.bg = bg; m.thankYou = thankYou; m.pic = pic; m.clickCollider = back; m.screenFader = fader;
        });
    }
}
