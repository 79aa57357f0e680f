// Level 0. The opening movie and the fall, the ghost leading the boy to the crow, the
// spike kicked away, the lamp and the tower movie, and the door that lets him out (the
// center exit) to Level0.5.
using UnityEngine;
using Xunit;

public class Level0Tests : GameTest
{
    /// <summary>
    /// The cast fails if the current level manager is not the Level 0 one.
    /// </summary>
    LevelManagerLevel0 Level => (LevelManagerLevel0)Game.levelManager;
    float GhostX => Level.ghost.transform.position.x;
    /// <summary>
    /// True only while the crow's audio source is playing the bark clip, not any other clip.
    /// </summary>
    bool Barking => Level.crowAudio.clip == Level.crowBark && Level.crowAudio.isPlaying;
    /// <summary>
    /// Checks the animator's state on layer 0 by name.
    /// </summary>
    static bool In(Animator animator, string state) => animator.GetCurrentAnimatorStateInfo(0).IsName(state);

    // Plays the level from its start: 1 until the boy stands up, 2 until the crow scene is over,
    // 3 until the spike is gone and the lamp takes clicks, 4 until the tower is lit.
    void PlayTo(int stage)
    {
        Start("Level0");
        // The opening movie and fall take a long time, so up to 40 s is allowed.
        RunUntil(() => Game.playerAvailable, 40);
        // The click at 20 walks the boy toward the crow, and the scene is over once the hand
        // appears.
        if (stage > 1) { Click(20, -6.8f); RunUntil(() => Level.hand.gameObject.activeSelf); }
        // (18.13, -5.3) is the spike, and (32.85, 5.6) further down is the lamp.
        if (stage > 2) { Click(18.13f, -5.3f); RunUntil(() => Level.lampCollider.activeSelf); }
        // Stage 4 walks to 28 and waits 4 s before clicking the lamp, then allows up to 45 s for
        // the tower.
        if (stage > 3) { Click(28, -6.8f); Run(4); Click(32.85f, 5.6f); RunUntil(Level.HasTowerAppear, 45); }
    }

    [Fact]
    public void StoryRunsFromTheFallThroughTheLitDoorToLevel05()
    {
        Start("LevelIntro");
        // Pressing W on the intro goes straight to Level 0, and the extra frame lets the load
        // finish.
        Press(KeyCode.W);
        Host.Step();
        Assert.Equal("Level0", Application.loadedLevelName);
        Assert.True(Level.openingMovieTexture.isPlaying);
        // The opening movie is the texture on the movie player's renderer, and the boy's sprite is
        // hidden while it plays.
        Assert.Same(Level.openingMovieTexture, Level.moviePlayer.GetComponent<Renderer>().material.mainTexture);
        Assert.False(Boy.GetComponent<SpriteRenderer>().enabled);
        GameObject line = GameObject.Find("speed line 0");
        Run(0.1f);
        // Within 0.1 s the first speed line is deactivated and the next one exists.
        Assert.False(line.activeSelf);
        Assert.NotNull(GameObject.Find("speed line 1"));

        RunUntil(() => Game.playerAvailable, 40);
        // Once the boy is playable, every piece of the fall is gone or hidden and the ghost is
        // shown.
        Assert.False(Level.moviePlayer.activeSelf);
        Assert.False(Level.fallAnim.gameObject.activeSelf);
        Assert.Null(GameObject.Find("falling bg"));
        Assert.False(Level.ball.gameObject.activeSelf);
        Assert.True(Boy.GetComponent<SpriteRenderer>().enabled);
        Assert.True(Level.ghost.gameObject.activeSelf);

        Click(20, -6.8f);
        RunUntil(() => Level.hand.gameObject.activeSelf);
        Click(18.13f, -5.3f);
        RunUntil(() => Level.lampCollider.activeSelf);
        Assert.False(Level.crow.gameObject.activeSelf);
        Assert.False(Level.spike.gameObject.activeSelf);
        // After the spike, the ghost has moved on to 27.4.
        Assert.Equal(27.4f, GhostX, 2);

        Click(28, -6.8f);
        Run(4);
        Click(32.85f, 5.6f);
        // Clicking the lamp starts the tower movie within 10 s, lights the lamp and removes the
        // ghost.
        RunUntil(() => Level.towerMovieTexture.isPlaying, 10);
        Assert.True(Level.lamp.enabled);
        Assert.False(Level.ghost.gameObject.activeSelf);
        RunUntil(Level.HasTowerAppear, 40);
        Assert.True(Level.tower.activeSelf);
        Assert.False(Level.moviePlayer.activeSelf);

        Click(32.6f, -3.9f);
        // The first door click opens it, and a second click 6 s later leads out, setting progress
        // to 2.
        Run(6);
        Click(32.6f, -3.9f);
        RunUntil(() => Application.loadedLevelName == "Level0.5", 10);
        Assert.Equal(2, Game.LevelProgress);
    }

    [Fact]
    public void GhostStepsOnOnlyAsTheBoyPassesSixThenThirteen()
    {
        PlayTo(1);
        Click(5, -6.8f);
        Run(3);
        // At 5 the boy is short of 6, so the ghost stays at 8; at 7 he has passed 6 and the ghost
        // stands at 12, with control kept.
        Assert.Equal(8, GhostX, 2);
        Click(7, -6.8f);
        Run(3);
        Assert.Equal(12, GhostX, 2);
        Assert.True(Game.playerAvailable);

        Click(20, -6.8f);
        Run(3);
        // Passing 13 on the way to 20 takes control away, and the shocked ghost ends past 16 with
        // the camera at 19.85.
        Assert.False(Game.playerAvailable);
        RunUntil(() => Level.ghostShock.activeSelf, 10);
        Assert.True(GhostX > 16);
        Assert.Equal(19.85f, Camera.main.transform.position.x, 2);
        Assert.True(In(Boy.GetComponent<Animator>(), "LookSideKeep"));
    }

    [Fact]
    public void CrowBarksAgainUntilTheSpikeIsKicked()
    {
        PlayTo(2);
        RunUntil(() => Barking, 6);
        // The crow barks again within 6 s with the ghost at 17, and the ghost then goes back to
        // exactly 15.
        Assert.Equal(17, GhostX, 2);
        RunUntil(() => GhostX == 15);

        Run(10);
        Click(18.13f, -5.3f);
        Run(7);
        // Ten idle seconds later, kicking the spike and waiting 7 s switches the crow's clip to
        // flying.
        Assert.Equal(Level.crowFly, Level.crowAudio.clip);
    }

    [Fact]
    public void SpikeTakesClicksOnlyAfterTheCrowScene()
    {
        PlayTo(1);
        Click(18.13f, -5.3f);
        Run(1);
        // Before the crow scene, clicking the spike leaves its collider inactive.
        Assert.False(Level.spikeCollider.gameObject.activeSelf);

        RunUntil(() => Level.spikeCollider.gameObject.activeSelf, 15);
        Click(18.13f, -5.3f);
        Run(2);
        // With the collider active but no hand shown, a click does not kick: the spike stays Idle.
        Assert.True(In(Level.spike, "Idle"));

        RunUntil(() => Level.hand.gameObject.activeSelf);
        Click(18.13f, -5.3f);
        // Once the hand shows, a click kicks within 3 s, takes control away and hides the hand.
        RunUntil(() => In(Level.spike, "Kick"), 3);
        Assert.False(Game.playerAvailable);
        Assert.False(Level.hand.gameObject.activeSelf);
    }

    [Fact]
    public void SpikeShrinkingBeforeTheCrowSceneIsIgnored()
    {
        PlayTo(1);
        // The spike's shrink animation ends while the ghost is still at step 1.
        Level.spike.SetTrigger("Shrink");
        Run(1);
        // The spike stays active and the ghost stays at 8, so a shrink ending before the crow
        // scene changes nothing.
        Assert.True(Level.spike.gameObject.activeSelf);
        Assert.Equal(8, GhostX, 2);
    }

    [Fact]
    public void LampTakesClicksOnlyAfterTheGhostsLastMove()
    {
        PlayTo(2);
        // The ghost past 13 within 6 s is in its retry when the spike shrinks.
        RunUntil(() => GhostX > 13, 6);
        // The spike shrinks away while the ghost is busy with its retry: it goes on when done.
        Level.spike.SetTrigger("Shrink");
        Run(1);
        Assert.False(Level.spike.gameObject.activeSelf);
        // Right after the shrink the lamp still refuses clicks, and it accepts them within 5 s
        // once the ghost reaches 27.4.
        Assert.False(Level.lampCollider.activeSelf);
        RunUntil(() => Level.lampCollider.activeSelf, 5);
        Assert.Equal(27.4f, GhostX, 2);
    }

    [Fact]
    public void DoorBeforeTheTowerOpensClosesAndTheHandPointsAtTheLamp()
    {
        PlayTo(3);
        Animator door = Find<Animator>("door");
        Click(32.6f, -3.9f);
        RunUntil(() => In(door, "Open"), 15);
        // While the door opens, control is taken away; 1.1 s later the boy is thinking and control
        // is back.
        Assert.False(Game.playerAvailable);
        Run(1.1f);
        Assert.True(Boy.IsThinking());
        Assert.True(Game.playerAvailable);
        Run(1);
        Assert.True(Level.hand.gameObject.activeSelf);
        // A second later the hand points at the lamp's x of 32.85, and a second after that the
        // door closes with its close clip.
        Assert.Equal(32.85f, Level.hand.transform.position.x, 2);
        Run(1);
        Assert.True(In(door, "Close"));
        Assert.Equal("door close", door.GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void DoorAfterTheTowerLightsTheGroundThenLetsTheBoyOut()
    {
        PlayTo(4);
        var exit = Find<ClickHandlerLevel0Door>("door");
        SpriteRenderer shadow = exit.playerShadow.GetComponent<SpriteRenderer>();
        Click(32.6f, -3.9f);
        RunUntil(() => exit.lightOnGround.activeSelf, 15);
        // After the tower, the door first lights the ground and shows the player's shadow.
        Assert.True(exit.playerShadow.activeSelf);
        Run(0.1f);
        // 0.1 s later the shadow copies the boy's current sprite.
        Assert.Same(Boy.GetComponent<SpriteRenderer>().sprite, shadow.sprite);
        Click(32.6f, -3.9f);
        Run(1);
        // A click right after the light comes on does not leave, and a second later the boy is
        // idle.
        Assert.True(Boy.IsIdle());

        Click(32.6f, -3.9f);
        RunUntil(() => exit.leaveAnim.activeSelf, 5);
        // The next click starts the leave animation within 5 s, hides the boy and takes control
        // away.
        Assert.False(Boy.GetComponent<SpriteRenderer>().enabled);
        Assert.False(Game.playerAvailable);
        Run(0.1f);
        // The shadow now copies the leave animation's sprite.
        Assert.Same(exit.leaveAnim.GetComponent<SpriteRenderer>().sprite, shadow.sprite);
        Run(0.4f);
        // Unity's bool test on the shadow renderer is false once it is destroyed, which happens
        // within 0.4 s.
        Assert.False(shadow);
        // The leave animation object is destroyed within 3 s, and Level 0.5 loads within 5 s more
        // with progress 2.
        RunUntil(() => !exit.leaveAnim, 3);
        RunUntil(() => Application.loadedLevelName == "Level0.5", 5);
        Assert.Equal(2, Game.LevelProgress);
    }
}
