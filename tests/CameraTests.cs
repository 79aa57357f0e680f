// The camera follows the boy inside the level's limits, moves on request and shakes.
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    /// <summary>
    /// Re-fetched on every access, so each call reaches the controller on whichever camera is main
    /// at that moment.
    /// </summary>
    CameraController Cam => Camera.main.GetComponent<CameraController>();
    /// <summary>
    /// Only the horizontal position is checked, read fresh each time so it reflects the frames run
    /// so far.
    /// </summary>
    float X => Camera.main.transform.position.x;

    [Fact]
    public void CameraFollowsTheWalkingBoyInsideTheLevelsLimits()
    {
        StartIdle("Level2");
        Click(4, -6.8f);
        // Starting at the lowest float lets the first sample replace it, so the running maximum
        // keeps the largest lead of the camera over the boy's smoothed position seen during the
        // walk.
        float ahead = float.MinValue;
        // The lambda runs before each frame, so the lead is sampled every frame until the boy
        // stops.
        RunUntil(() => { ahead = Mathf.Max(ahead, X - Boy.charaSmoothPosition); return Boy.IsIdle(); });
        Assert.True(ahead > 0, "leads in the walk direction");
        // Three more seconds let the camera settle on the stopped boy before comparing to one
        // decimal place.
        Run(3);
        Assert.Equal(Boy.charaPosition, X, 1);
        Click(30, -6.8f);
        RunUntil(() => Boy.IsIdle());
        Run(3);
        // A click far right at 30 must leave the camera at the right limit 8, and one far left at
        // -30 at the left limit 0, not at the boy.
        Assert.Equal(8, X, 2);
        Click(-30, -6.8f);
        RunUntil(() => Boy.IsIdle());
        Run(3);
        Assert.Equal(0, X, 2);
    }

    [Fact]
    public void MoveToArrivesInTheTimeItReturnsAndStaysFixed()
    {
        StartIdle("Level2");
        float time = Cam.MoveTo(5);
        // The expected time is distance over speed: 5 / (1.075 × 2.5) = 5 / 2.6875 ≈ 1.860 s,
        // compared to three decimals.
        Assert.Equal(5 / (1.075f * 2.5f), time, 3);
        // Stopping 0.1 s short of the returned time and then running 0.2 s on brackets the arrival
        // from both sides.
        Run(time - 0.1f);
        Assert.NotEqual(5, X);
        Run(0.2f);
        Assert.Equal(5, X);
        // The boy walks left for 3 s, and the camera must stay at 5 because MoveTo leaves it
        // fixed.
        Click(-10, -6.8f);
        Run(3);
        Assert.Equal(5, X);

        time = Cam.MoveToPlayer();
        Run(time + 0.1f);
        // The expected position is the boy's smoothed x clamped to the level's limits 0 and 8.
        Assert.Equal(Mathf.Clamp(Boy.charaSmoothPosition, 0, 8), X, 3);
        Cam.FixCamera(false);
        // Moving the camera off to 6 first means the next assertion, with no frame run, shows
        // FollowPlayerImmediately snapping to the clamped boy position at once.
        Cam.SetPosition(6);
        Cam.FollowPlayerImmediately();
        Assert.Equal(Mathf.Clamp(Boy.charaPosition, 0, 8), X, 3);
    }

    [Fact]
    public void ShakeMovesAroundAndStopPutsItBack()
    {
        StartIdle("Level2");
        Vector3 start = Camera.main.transform.position;
        Cam.StartShake();
        float farthest = 0;
        // Thirty single frames sample the shake, keeping the largest distance from the start
        // position.
        for (int i = 0; i < 30; i++)
        {
            Host.Step();
            farthest = Mathf.Max(farthest, (Camera.main.transform.position - start).magnitude);
        }
        // The farthest offset must be at least 0.01, so it really moved, and at most 0.121.
        Assert.InRange(farthest, 0.01f, 0.121f);
        Cam.StopShake();
        Run(0.5f);
        // Half a second after StopShake, the position must equal the start exactly, not just come
        // close.
        Assert.Equal(start, Camera.main.transform.position);
    }

    [Fact]
    public void SkyAndHillsFollowTheCameraAtTheirSpeed()
    {
        Start("Level2");
        // Fixing the camera keeps the boy's walk-in from moving it, and the frame run after
        // SetPosition lets the layers update.
        Cam.FixCamera(true);
        Cam.SetPosition(4);
        Host.Step();
        // With the camera at 4, the sky must be at 3 and the hills at 2.
        Assert.Equal(3, GameObject.Find("sky").transform.position.x, 3);
        Assert.Equal(2, GameObject.Find("hills").transform.position.x, 3);
    }
}
