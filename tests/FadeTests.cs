// The screen fader and the splash that fades out and loads a scene.
using UnityEngine;
using Xunit;

public class FadeTests : GameTest
{
    [Fact]
    public void ScreenFaderFadesToBlackOrClearAndDisableHidesIt()
    {
        Start("LevelIntro");
        var fader = Find<ScreenFader>("ScreenFader");
        var overlay = fader.GetComponent<GUITexture>();
        fader.ScreenFadeOut(3);
        Assert.True(overlay.enabled);
        Run(1);
        // The alpha is sampled 1 s into a 3 s fade, and it must lie strictly between clear and
        // black (0.1–0.9), so the fade is gradual.
        float alpha = overlay.color.a;
        Run(5);
        Assert.InRange(alpha, 0.1f, 0.9f);
        Assert.True(overlay.color.a > 0.85f);

        fader.ScreenFadeIn(2);
        // ScreenFadeIn starts from fully opaque black in the same call, before any frame runs.
        Assert.Equal(Color.black, overlay.color);
        Run(6);
        Assert.True(overlay.color.a < 0.1f);
        // Disable turns off the overlay itself, not only its colour.
        fader.Disable();
        Assert.False(overlay.enabled);
    }

    [Fact]
    public void SplashFadesOutThenLoadsTheScene()
    {
        Start("LevelIntro");
        var splash = Camera.main.GetComponent<GUITexture>();
        Camera.main.GetComponent<SceneLoad>().StartSplash("Level2", 1);
        // Halfway through the 1 s splash, the overlay's alpha is about 0.5 and the old scene is
        // still loaded.
        Run(0.5f);
        Assert.True(splash.enabled);
        Assert.Equal(0.5f, splash.color.a, 1);
        Assert.Equal("LevelIntro", Application.loadedLevelName);
        // 0.55 s more passes the 1 s mark, and the named scene has loaded.
        Run(0.55f);
        Assert.Equal("Level2", Application.loadedLevelName);
    }
}
