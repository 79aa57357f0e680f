// Level 2. The handle lowers and raises the lantern's chain, the dials unlock the door,
// the clock shows the time of day and the ticker swings, the lantern going out is heard once.
using System;
using UnityEngine;
using Xunit;

public class Level2Tests : GameTest
{
    [Fact]
    public void HandlePullsTheChainDownThenUp()
    {
        Start("Level2");
        Transform chain = GameObject.Find("chain").transform;
        CircleCollider2D lantern = Find<CircleCollider2D>("lantern");
        RunUntil(() => Boy.IsIdle());
        // (7, -2.5) is the handle, and during the pull the boy's sprite is swapped for the pull
        // handle sprite.
        Click(7, -2.5f);
        RunUntil(() => !Game.playerAvailable);
        Assert.False(Boy.GetComponent<SpriteRenderer>().enabled);
        Assert.True(Find<SpriteRenderer>("pull handle").enabled);
        RunUntil(() => Game.playerAvailable);
        Assert.True(Boy.GetComponent<SpriteRenderer>().enabled);
        Assert.False(Find<SpriteRenderer>("pull handle").enabled);
        // After the pull the boy stands at 7.99, and once the lantern's collider is on, the
        // lowered chain rests at y 1.16.
        Assert.Equal(7.99f, Boy.transform.position.x, 2);
        RunUntil(() => lantern.enabled);
        Run(1);
        Assert.Equal(1.16f, chain.position.y, 2);

        Click(7, -2.5f);
        // Click runs one frame, so the second pull disables the lantern at once, and 5 s later the
        // chain is back up at 7.66.
        Assert.False(lantern.enabled);
        Run(5);
        Assert.Equal(7.66f, chain.position.y, 2);
        Assert.False(lantern.enabled);
    }

    [Fact]
    public void RabbitAndCatOpenTheDoorOnce()
    {
        Start("Level2");
        ObjectState cat = Find<ObjectState>("cat"), door = Find<ObjectState>("door");
        AudioSource doorSound = Find<AudioSource>("door");
        // The chained assignment marks both the rabbit and the cat satisfied in one statement.
        Find<ObjectState>("rabbit").Satisfied = cat.Satisfied = true;
        Host.Step();
        // One frame later control is taken away and the cat stops taking clicks.
        Assert.False(Game.playerAvailable || Find<CircleCollider2D>("cat").enabled);
        Run(1.1f);
        Assert.NotNull(GameObject.Find("pass"));
        Run(3.8f);
        // The door is still unsatisfied at 4.9 s and opens by 5.1 s with its sound, and control
        // returns.
        Assert.False(door.Satisfied);
        Run(0.2f);
        Assert.True(door.Satisfied && doorSound.isPlaying && Game.playerAvailable);

        Run(2);
        // Turning the cat off and on again does not rerun the opening: control stays, and the door
        // sound has ended 5.5 s later.
        cat.Satisfied = false;
        Host.Step();
        cat.Satisfied = true;
        Host.Step();
        Assert.True(Game.playerAvailable);
        Run(5.5f);
        Assert.False(doorSound.isPlaying);
    }

    [Fact]
    public void ClockHandsShowTheTimeOfDayAndTheTickerSwings()
    {
        Start("Level2");
        Transform ticker = GameObject.Find("ticker").transform;
        Run(0.6f);
        // The ticker leans 3–4° at 0.6 s and 356–357° (-3 to -4°) at 1.225 s, so it swings both
        // ways.
        Assert.InRange(ticker.eulerAngles.z, 3, 4);
        Run(0.625f);
        Assert.InRange(ticker.eulerAngles.z, 356, 357);
        DateTime now;
        // Frames are stepped until the minute read before and after a frame agree, so no minute
        // change falls between the reading and the hands' update.
        do
        {
            now = DateTime.Now;
            Host.Step();
        } while (now.Minute != DateTime.Now.Minute);
        // Angles run clockwise from 0; at 10:42 the minute hand is (360 − 252) % 360 = 108 and the
        // hour hand (360 − 10.7 × 30) % 360 = 39, and % 360 turns the full 360 at minute 0 into 0.
        Assert.Equal((360 - now.Minute * 6) % 360, Find<Transform>("minute hand").eulerAngles.z, 2);
        Assert.Equal((360 - (now.Hour % 12 + now.Minute / 60f) * 30) % 360, Find<Transform>("hour hand").eulerAngles.z, 2);
    }

    [Fact]
    public void LanternOffSoundPlaysOnce()
    {
        Start("Level2");
        ObjectState lantern = Find<ObjectState>("lantern");
        AudioSource sound = Find<AudioSource>("light off");
        Host.Step();
        Assert.False(sound.isPlaying);
        lantern.Active = false;
        Host.Step();
        // Switching the lantern off plays the off sound, and 1.1 s later an on-then-off toggle
        // does not play it again.
        Assert.True(sound.isPlaying);
        Run(1.1f);
        lantern.Active = true;
        Host.Step();
        lantern.Active = false;
        Host.Step();
        Assert.False(sound.isPlaying);
    }
}
