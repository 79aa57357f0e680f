// Level 3. The door moon names a painting; leaving on its side lights its candle, the
// wrong side restarts the level, four right ones open the door to Level 5.
using System.Linq;
using UnityEngine;
using Xunit;

public class Level3Tests : GameTest
{
    /// <summary>
    /// Every painting handler in the scene, in the order Unity returns them.
    /// </summary>
    static SatisfiedHandlerPainting[] Paintings => Object.FindObjectsOfType<SatisfiedHandlerPainting>();

    /// <summary>
    /// The index of the painting's current sprite among its inactive sprites; a lit painting shows
    /// an active sprite instead, so it matches no moon index.
    /// </summary>
    static int Shown(SatisfiedHandlerPainting p) => p.inactiveSprites.IndexOf(p.GetComponent<SpriteRenderer>().sprite);

    // The painting the door moon shows.
    static SatisfiedHandlerPainting Named()
    {
        var moon = Find<DoorMoonBehavior>("door moon");
        int index = moon.spriteList.IndexOf(moon.GetComponent<SpriteRenderer>().sprite);
        // Single also asserts that exactly one unlit painting matches the moon's sprite index.
        return Paintings.Single(p => Shown(p) == index);
    }

    /// <summary>
    /// The candle name is "Candle" plus the painting's name from its ninth character on.
    /// </summary>
    static ObjectState Candle(SatisfiedHandlerPainting p) => Find<ObjectState>("Candle" + p.name.Substring(8));

    void Leave(bool right)
    {
        // Waiting for movement before waiting for idle keeps the already idle boy from ending the
        // wait early.
        Click(right ? 9.8f : -9.8f, -3);
        RunUntil(() => Boy.IsMoving());
        RunUntil(() => Boy.IsIdle());
    }

    [Fact]
    public void FourRightSidesLightTheCandlesAndOpenTheDoorToLevel5()
    {
        Start("Level3");
        // The four paintings show inactive sprites 0 to 3, each once.
        Assert.Equal(new[] { 0, 1, 2, 3 }, Paintings.Select(Shown).OrderBy(i => i));
        RunUntil(() => Boy.IsIdle());
        for (int step = 0; step < 4; step++)
        {
            SatisfiedHandlerPainting painting = Named();
            int shown = Shown(painting);
            Assert.False(Candle(painting).Satisfied);
            Leave(painting.isRight);
            Assert.True(Candle(painting).Satisfied);
            Assert.Equal("candle lit", Candle(painting).GetComponent<SpriteRenderer>().sprite.name);
            // A painting on the right side leaves the boy at a negative position, and one on the
            // left at a positive one.
            Assert.Equal(painting.isRight, Boy.charaPosition < 0);
            // The lit painting switches to the active sprite with the same index.
            Assert.Same(painting.activeSprites[shown], painting.GetComponent<SpriteRenderer>().sprite);
        }
        Host.Step();
        // A frame after the fourth candle, the moon and the door are satisfied while Level 3 stays
        // loaded.
        Assert.True(Find<ObjectState>("door moon").Satisfied && Find<ObjectState>("door").Satisfied);
        Assert.Equal("Level3", Application.loadedLevelName);

        // The exit at (0, -3.5) leads through the loading scene to Level 5.
        Click(0, -3.5f);
        RunUntil(() => Application.loadedLevelName == "LoadingUpstairs");
        RunUntil(() => Application.loadedLevelName == "Level5");
    }

    [Fact]
    public void WrongSideRestartsTheLevel()
    {
        Start("Level3");
        RunUntil(() => Boy.IsIdle());
        SatisfiedHandlerPainting painting = Named();
        LevelManager level = Game.levelManager;
        Leave(!painting.isRight);
        // The wrong side leaves the candle unlit and takes control away until a new level manager
        // replaces the old one in the same scene.
        Assert.False(Candle(painting).Satisfied);
        Assert.False(Game.playerAvailable);
        RunUntil(() => Game.levelManager != level && Game.levelManager != null);
        Assert.Equal("Level3", Application.loadedLevelName);
    }
}
