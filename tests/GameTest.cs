// The harness: each test starts the game the way the example does (its scene list, a fresh
// engine stand-in, saved progress in a file of its own) and fails on any error a script logged.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected GameTest()
    {
        Host.Reset();
        PlayerPrefs.FilePath = prefsFile;
        UnityEngine.Random.InitState(7);
        Scenes.Register();
    }

    protected GameManager Game => GameManager.gmInstance;
    protected PlayerController Boy => Game.player;

    // Starts at a scene (by name) as the first one loaded, and runs its first frame.
    protected void Start(string scene)
    {
        Host.Start(Host.Scenes.FindIndex(s => s.Name == scene));
        Host.Step();
    }

    // Starts at a scene and waits until the boy stands idle, having walked in.
    protected void StartIdle(string scene)
    {
        Start(scene);
        RunUntil(() => Boy.IsIdle());
    }

    // The clip the object's animator plays.
    protected static string ClipOf(Component c) => c.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name;

    protected static void Run(float seconds) => Host.Run(seconds);

    protected static void Click(float x, float y)
    {
        Host.Click(new Vector2(x, y));
        Host.Step();
    }

    protected static void Press(KeyCode key)
    {
        Host.Key(key);
        Host.Step();
    }

    protected static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    // Runs frames until the condition holds, failing after the given seconds.
    protected static void RunUntil(Func<bool> condition, float seconds = 30)
    {
        for (float t = 0; !condition(); t += 1f / 60f)
        {
            Assert.True(t < seconds, "timed out");
            Host.Step();
        }
    }

    public virtual void Dispose()
    {
        File.Delete(prefsFile);
        Assert.Empty(Host.Errors);
    }
}
