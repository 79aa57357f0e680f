/*
 * Runs a loading scene. Start sets the camera background colour, registers itself as the level
 * manager and disables the player. It mirrors the animation when GameManager asks for the reversed
 * upstairs direction. Leaving fades out the scene's audio.
 */
using UnityEngine;

public class LevelManagerLoadingUpstairs : LevelManager
{
    public SpriteRenderer animation;

    public override void OnLeft()
    {
        // fade out
        AudioFadeOut(GetComponent<AudioSource>());

        base.OnLeft();
    }

    protected override void Start()
    {
        Camera.main.GetComponent<Camera>().backgroundColor = new Color(15.0f / 255.0f, 9.0f / 255.0f, 6.0f / 255.0f, 1);

        GameManager.instance.levelManager = this;
        GameManager.instance.DisablePlayer();

        if (GameManager.instance.ReverseUpstairs)
        {
            // A negative x scale mirrors the animation horizontally.
            animation.transform.localScale = new Vector3(-1, 1, 1);
        }

        base.Start();
    }
}
