// The intro menu. The parts appear from 8 s with the music, open buttons take clicks
// from 17 s, locked ones stay dimmed, and a click leaves for that button's level.
using UnityEngine;
using Xunit;

public class IntroTests : GameTest
{
    /// <summary>
    /// Buttons are found by the level name at index i in LevelIntroScene.Levels.
    /// </summary>
    static BoxCollider2D Button(int i) => Find<BoxCollider2D>("button " + LevelIntroScene.Levels[i]);

    [Fact]
    public void FirstButtonLeadsToLevel0()
    {
        Start("LevelIntro");
        // 17 s is when open buttons start taking clicks, and (-4.5, -5) lands on the first button.
        Run(17);
        Click(-4.5f, -5);
        float clicked = Time.time;
        // The clicked button turns its collider off at once, so it cannot be clicked twice.
        Assert.False(Button(0).enabled);
        Assert.True(Find<LevelManagerLevelIntro>("LevelManager").btnSFX.isPlaying);

        // The screen fader is enabled by 1.05 s after the click.
        Run(1.05f);
        Assert.True(Find<GUITexture>("ScreenFader").enabled);
        RunUntil(() => Application.loadedLevelName == "Level0");
        // The level loads about 6 s after the click (5.9–6.1 s), and starting it sets progress to
        // 1.
        Assert.InRange(Time.time - clicked, 5.9f, 6.1f);
        Assert.Equal(1, Game.LevelProgress);
    }

    [Fact]
    public void LogoFadesThenTitleAndMusicComeAt8s()
    {
        Start("LevelIntro");
        AudioSource music = Find<AudioSource>("LevelManager");
        SpriteRenderer logo = Find<SpriteRenderer>("logo");
        Run(3.1f);
        // The logo is opaque at 3.1 s and transparent by 7.1 s, while the title and music wait for
        // 8 s.
        Assert.Equal(1, logo.color.a, 2);
        Run(4);
        Assert.Equal(0, logo.color.a, 2);
        Assert.Null(GameObject.Find("title"));
        Assert.False(music.isPlaying);

        Run(1);
        Assert.NotNull(GameObject.Find("title"));
        Assert.True(music.isPlaying);
        Run(3.7f);
        // By 11.8 s the moon has risen to between y 3.5 and 4.5.
        Assert.InRange(GameObject.Find("moon").transform.position.y, 3.5f, 4.5f);
    }

    [Fact]
    public void SavedProgressOpensThatManyButtonsAndLockedOnesAreDimmed()
    {
        // Saving 3 under the progress key before the scene starts opens the first three buttons.
        PlayerPrefs.SetInt("LUNA_PROGRESS_VERSION_0.4", 3);
        Start("LevelIntro");
        Run(16.9f);
        // At 16.9 s even open buttons still refuse clicks, and by 17.1 s they take them.
        Assert.False(Button(0).enabled);
        Run(0.2f);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(i < 3, Button(i).enabled);
            // Open buttons are fully opaque and locked ones are dimmed to alpha 0.3.
            Assert.Equal(i < 3 ? 1 : 0.3f, Button(i).GetComponent<SpriteRenderer>().color.a, 2);
        }

        // A click on a locked button does nothing: 7 s later the intro is still loaded and the
        // fader is off.
        Click(4.5f, -5);
        Run(7);
        Assert.Equal("LevelIntro", Application.loadedLevelName);
        Assert.False(Find<GUITexture>("ScreenFader").enabled);
    }

    [Fact]
    public void HoverShowsTheSelectIconOverOpenButtonsOnly()
    {
        PlayerPrefs.SetInt("LUNA_PROGRESS_VERSION_0.4", 2);
        Start("LevelIntro");
        Run(17);
        Host.Hover(new Vector2(1.5f, -5));
        Host.Step();
        // With progress 2, hovering the button at 1.5 is on a locked one, so no select icon
        // appears.
        Assert.Null(GameObject.Find("select icon"));

        Host.Hover(new Vector2(-1.5f, -5));
        Host.Step();
        // Hovering the open button at -1.5 places the icon at x -1.42.
        Assert.Equal(-1.42f, GameObject.Find("select icon").transform.position.x, 3);
    }
}
