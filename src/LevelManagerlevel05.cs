/*
 * Runs a level in which turning four paintings triggers a camera sequence. The camera pans to the
 * sun, the sun turns, the camera pans to the door, the door opens, and the camera returns to the
 * player. Each step is scheduled with Invoke from the time the previous camera move reports.
 * Sounds registered in sounds are faded out together when the player leaves.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManagerLevel05 : LevelManager
{
    ///*sun*/
    public WallPaintingBehavior sun;
    public int count = 0;
    public AudioSource sfxSky;
    private List<AudioSource> sounds;

    private CameraController camera;

    public AudioSource doorOpen;

    public AudioSource bgm;

    ///*callback*/
    public void OnPaintingTurned()
    {
        ++count;
        // An exact match, so only the fourth turn starts the sequence.
        if (count == 4)
        {
            CameraMoveToTheSun();
        }
    }

    public void AddSound(AudioSource sound)
    {
        // Duplicates are ignored. sounds must already exist, and it is created in Start.
        if (sounds.IndexOf(sound) == -1)
        {
            sounds.Add(sound);
        }
    }

    public void RemoveSound(AudioSource sound)
    {
        if (sounds.IndexOf(sound) != -1)
            sounds.Remove(sound);
    }

    public override void OnLeft()
    {
        foreach (AudioSource sound in sounds)
        {
            AudioFadeOut(sound);
        }
        base.OnLeft();
    }

    public override string GetNextLevel(out string loadingScene)
    {
        loadingScene = "LoadingUpstairs";
        return "Level2";
    }

    #region start

    protected override void Start()
    {
        player.EnterLevel(GameManager.instance.IsStartFromLeft());

        petLeaved = true;

        sounds = new List<AudioSource>();

        camera = Camera.main.GetComponent<CameraController>();

        AddSound(bgm);

        camera.FixCamera(false);
       
        base.Start();
    }

    #endregion

    private void CameraMoveToTheSun()
    {
        float time = Camera.main.GetComponent<CameraController>().MoveTo(11.31f);
        GameManager.instance.DisablePlayer();
        // Timings follow the camera's move time; for example, 2 s puts the sun turn at 2.5 s and
        // the door pan at 7.5 s.
        Invoke("SunTurn", time + 0.5f);
        Invoke("CameraMoveToTheDoor", 5.5f + time);
    }

    private void SunTurn()
    { 
        sun.Turn();
        sfxSky.Play();

        AddSound(sfxSky);
    }

    private void CameraMoveToTheDoor()
    { 
        float time = camera.MoveTo(cameraMaxPos);
        Invoke("DoorOpen", time + 0.5f);
    }

    private void DoorOpen()
    {
        sun.gameObject.GetComponent<ObjectState>().Satisfied = true;
        doorOpen.Play();

        // The camera heads back 1 s after the door opens, and the player is released 0.5 s after
        // it arrives.
        Invoke("CameraReturn", 1f);
    }

    private void CameraReturn()
    {
        float time = camera.MoveToPlayer();
        Invoke("AfterCameraReturn", time + 0.5f);
    }

    private void AfterCameraReturn()
    {
        camera.FixCamera(false);
        GameManager.instance.EnablePlayer();
    }
}
