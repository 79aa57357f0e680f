// Scene 0, the intro menu: logo, title, tower, moon, the figure and one button per level of the
// demo's path; one select icon moves to the hovered button.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static class LevelIntroScene
{
    /// <summary>
    /// One button is laid out per entry, in this order from left to right, and each entry becomes
    /// the level field of its button.
    /// </summary>
    public static readonly string[] Levels = { "Level0", "Level0.5", "Level2", "Level5" };

    public static void Build()
    {
        Common.Manager();
        Common.Camera();
        ScreenFader fader = Common.Fader();
        GameObject bg = Obj("bg");
        bg.Art(20.48f, 15.36f, -10);
        GameObject logo = Obj("logo", 0, 1);
        logo.Art(6, 3, 10);
        // The title and the select icon start inactive; the title goes to the level manager, and
        // every button shares the one select icon.
        GameObject title = Obj("title", 0, 4.5f, active: false);
        title.Art(10, 2.5f, 5);
        GameObject tower = Obj("tower", -5, -1);
        tower.Art(4, 12, 2);
        GameObject moon = Obj("moon", 6, 3);
        moon.Art(3, 3, 1);
        GameObject figure = Obj("figure", -2, -4);
        figure.Art(2, 3, 3);
        GameObject selectIcon = Obj("select icon", 0, -3.6f, active: false);
        selectIcon.Art(0.6f, 0.6f, 6);
        var buttons = new List<ClickHandlerIntroIcon>();
        for (int i = 0; i < Levels.Length; i++)
        {
            // Buttons sit 3 units apart starting at x = -4.5, so the four levels land at -4.5,
            // -1.5, 1.5 and 4.5, centred on 0.
            GameObject button = Obj("button " + Levels[i], -4.5f + 3 * i, -5, layer: UI);
            button.Art(1.6f, 1.6f, 5);
            button.Box(1.6f, 1.6f);
            // The level is copied into a local for each pass so that each callback captures its
            // own level rather than the shared counter i.
            string level = Levels[i];
            buttons.Add(button.Add<ClickHandlerIntroIcon>(b => { b.level = level; b.selectIcon = selectIcon; }));
        }
        GameObject manager = Obj("LevelManager");
        manager.Sound("intro music", 60, true);
        manager.Add<LevelManagerLevelIntro>(m =>
        {
            m.screenFader = fader;
            m.buttonList = buttons;
            m.logo = logo; m.title = title; m.bg = bg; m.moon = moon; m.tower = tower; m.luna = figure;
            // The button sound is a second Sound on the same manager object, beside the intro
            // music.
            m.btnSFX = manager.Sound("button", 0.5f);
        });
    }
}
