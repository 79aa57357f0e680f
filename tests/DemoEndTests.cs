// The demo's end. Its parts fade in on their delays; from 7.5 s a click goes back to
// the intro menu, which then opens every button.
using UnityEngine;
using Xunit;

public class DemoEndTests : GameTest
{
    [Fact]
    public void ClickReturnsToTheIntroWithEveryButtonOpen()
    {
        Start("LevelDemoEnd");
        // At 7.4 s, just short of the 7.5 s mark, a click has nothing to hit because the click
        // collider is not found yet.
        Run(7.4f);
        Click(0, 0);
        Assert.Null(GameObject.Find("click collider"));

        Run(0.1f);
        Click(0, 0);
        // The return to the intro is allowed at most 4 s.
        RunUntil(() => Application.loadedLevelName == "LevelIntro", 4);
        // Going back through the demo's end leaves the saved level progress at 6.
        Assert.Equal(6, Game.LevelProgress);
        // 17.1 s covers the intro's 17 s before its buttons take clicks.
        Run(17.1f);
        Assert.All(Object.FindObjectsOfType<ClickHandlerIntroIcon>(), b => Assert.True(b.GetComponent<BoxCollider2D>().enabled));
    }

    [Fact]
    public void PartsFadeInOnTheirDelaysAndTheThankYouMovesUp()
    {
        Start("LevelDemoEnd");
        SpriteRenderer bg = Find<SpriteRenderer>("bg"), thankYou = Find<SpriteRenderer>("thank you"), pic = Find<SpriteRenderer>("pic");
        // One frame in, the background must still be fully transparent.
        Host.Step();
        Assert.Equal(0, bg.color.a);
        Run(2.2f);
        Assert.Equal(1, bg.color.a);
        Assert.InRange(thankYou.color.a, 0, 0.1f);
        Run(1.15f);
        // After 3.35 s in all, the thank-you text must be fully opaque and still at y 2.
        Assert.Equal((1, 2), (thankYou.color.a, thankYou.transform.position.y));
        Run(2.5f);
        // 2.5 s later it has risen to y 4.56, while the picture has not started to fade in.
        Assert.Equal((4.56f, 0), (thankYou.transform.position.y, pic.color.a));
        Run(1.7f);
        Assert.Equal(1, pic.color.a);
    }
}
