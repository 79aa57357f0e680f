// Level 5. The boy appears after the upstairs animation; the wind flickers the candles
// and its second gust drops the wood, as does a click, but not while the story plays; the broken
// stuff plays the story (S skips it), whose end brings the pet, the switch button and the hand.
using UnityEngine;
using Xunit;

public class Level5Tests : GameTest
{
    /// <summary>
    /// The cast succeeds only while Level5 is loaded.
    /// </summary>
    LevelManagerLevel5 Level => (LevelManagerLevel5)Game.levelManager;
    /// <summary>
    /// The pet comes from the level's own pet object, not from Game.GetPet.
    /// </summary>
    PetController Pet => Level.pet.GetComponent<PetController>();

    static bool Exists(string name) => GameObject.Find(name) != null;
    static string State(string name) => ClipOf(Find<Animator>(name));

    // Waits for the boy, then clicks the broken stuff and runs until the movie plays.
    void PlayStory()
    {
        Start("Level5");
        // Clicks are only answered once the boy is available; the broken stuff at (9, -5) starts
        // the movie about 3.1 s later.
        RunUntil(() => Game.playerAvailable);
        Click(9, -5);
        Run(3.1f);
    }

    [Fact]
    public void BoyClimbsInAndTheStoryBringsThePetTheSwitchButtonAndTheHand()
    {
        Start("Level5");
        // The boy's renderer stays off until the upstairs animation has run, which takes more than
        // 3.3 s.
        Assert.False(Boy.GetComponent<SpriteRenderer>().enabled);
        Assert.False(Exists("switch button"));
        RunUntil(() => Game.playerAvailable);
        Assert.True(Time.time > 3.3f);
        Assert.True(Boy.GetComponent<SpriteRenderer>().enabled);
        Assert.False(Exists("upstairs"));

        Click(9, -5);
        // The click withdraws control at once, before the movie starts.
        Assert.False(Game.playerAvailable);
        Run(3.1f);
        Assert.True(Level.movieTexture.isPlaying);
        // While the movie plays, the camera sits at x = 150.
        Assert.Equal(150, Camera.main.transform.position.x);

        Press(KeyCode.S);
        // Skipping with S removes the movie player, the broken stuff and the weak pet, and enables
        // the pet.
        Assert.False(Exists("movie player") || Exists("broken stuff") || Exists("weak pet"));
        Assert.True(Exists("side stuff"));
        Assert.True(Pet.isActiveAndEnabled);
        RunUntil(() => Exists("switch button"));
        // One more 0.1 s lets the new button settle before its bounds are read.
        Run(0.1f);
        Vector3 button = Find<Collider2D>("switch button").bounds.center;
        Click(button.x, button.y);
        Run(0.2f);
        // Clicking the switch button leaves the selection at -1, the boy.
        Assert.Equal(-1, Game.GetSelectedPet());
        RunUntil(() => Exists("switch hand"));
        // The hand appears 1 to 2 units left of the front button.
        Assert.InRange(GameObject.Find("front button").transform.position.x - Level.hand.transform.position.x, 1, 2);
        Assert.True(Game.playerAvailable && Game.petAvailable);

        // Selecting the pet (index 0) hides the hand.
        Click(Pet.charaPosition, Pet.charaHeight + 0.2f);
        Assert.Equal(0, Game.GetSelectedPet());
        Assert.False(Exists("switch hand"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void StoryEndsOnceBySOrAfter45Seconds(bool skip)
    {
        PlayStory();
        if (skip) Press(KeyCode.S);
        else Run(45);
        Assert.True(Pet.isActiveAndEnabled);
        Assert.False(Level.GetComponent<AudioSource>().isPlaying);
        // After another 46 s the pet still faces left.
        Run(46);
        Assert.False(Pet.IsFacingRight());
    }

    [Fact]
    public void WindFlickersTheCandlesAndTheSecondGustDropsTheWood()
    {
        Start("Level5");
        RunUntil(() => State("wind") == "Blow");
        RunUntil(() => State("right candle") == "Flicker");
        RunUntil(() => State("left candle") == "Flicker");
        Assert.False(Find<Animator>("wood").enabled);
        RunUntil(() => Find<Animator>("wood").enabled);
        // The second gust drops the wood at about 8.4 s, checked to one decimal, with its sound.
        Assert.Equal(8.4f, Time.time, 1);
        Assert.True(Level.woodSFX.isPlaying);
    }

    [Fact]
    public void ClickingTheWoodDropsIt()
    {
        Start("Level5");
        RunUntil(() => Game.playerAvailable);
        // Clicking at (2, 4) drops the wood and turns off its collider, so it can't be clicked
        // again.
        Click(2, 4);
        Assert.True(Find<Animator>("wood").enabled);
        Assert.False(Find<BoxCollider2D>("wood").enabled);
    }

    [Fact]
    public void NoWindNorWoodWhileTheStoryPlays()
    {
        PlayStory();
        // Even at 14.5 s, well past the 8.4 s gust, the wood hasn't dropped and the wind stays
        // idle.
        RunUntil(() => Time.time > 14.5f);
        Assert.False(Find<Animator>("wood").enabled);
        Assert.Equal("Idle", State("wind"));
    }

    [Fact]
    public void BoyAndPetLeavingGoToTheDemoEnd()
    {
        PlayStory();
        Press(KeyCode.S);
        RunUntil(() => Game.petAvailable);
        // The boy leaves first through (11, -4); the pet is then walked out at (12.5, -5.6), which
        // loads LevelDemoEnd.
        Click(11, -4);
        RunUntil(() => !Game.playerAvailable);
        Click(Pet.charaPosition, Pet.charaHeight + 0.2f);
        Click(12.5f, -5.6f);
        RunUntil(() => Application.loadedLevelName == "LevelDemoEnd");
    }
}
