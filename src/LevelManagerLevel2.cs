/*
 * Runs a level built around a handle that moves a chain between two heights, a lantern whose light
 * can go out, and a lock opened once two objects are satisfied. Update polls the lock objects and
 * the lantern every frame and turns the first matching state into a chain of Invoke-timed
 * animation and sound steps. The handle alternates the chain heights through count, and a wall
 * clock follows the system time. A background ticker swings back and forth for the whole level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelManagerLevel2 : LevelManager
{
    private int count = 0;

    /*bg*/
    public GameObject ticker;

    /*handle*/
    public BoxCollider2D handle;
    public GameObject chain;
    public Animator handleAnim;
    /// <summary>
    /// Chain heights indexed by count: odd presses (count 0) reach 1.16 and even presses (count 1)
    /// reach 7.66.
    /// </summary>
    private List<float> positions = new List<float>(new float[] { 1.16f, 7.66f });
    public CircleCollider2D lantern;

    /*SFX*/
    public AudioSource audioSource;

    public AudioClip unlockSFX;

    public AudioClip lampUpSFX;
    public AudioClip lampDownSFX;
    public AudioClip handleSFX;
    public AudioClip ballBlinkSFX;

    /*lock*/
    public ObjectState rabbit;
    public ObjectState cat;
    public GameObject door;

    /// <summary>
    /// A latch so the unlock sequence runs once even though both objects stay satisfied.
    /// </summary>
    private bool isUnlocked = false;
    public AudioSource lightOffSFX;
    /// <summary>
    /// A latch so the light-off sound plays only the first time the lantern goes inactive.
    /// </summary>
    private bool lightSfxPlayed = false;

    public GameObject passAnim;

    /*clock*/
    public ClockPointBehavior hourPoint;
    public ClockPointBehavior minPoint;

    /*bgm*/
    public AudioSource fire;

    /*lantern*/
    public ObjectState lanternState;

    public override string GetNextLevel(out string loadingScene)
    {
        loadingScene = "LoadingUpstairs";
        return "Level5";
    }

    public override void OnLeft()
    {
        AudioFadeOut(GetComponent<AudioSource>());
        AudioFadeOut(fire);
        base.OnLeft();
    }

    protected override void Start()
    {
        player.EnterLevel(GameManager.instance.IsStartFromLeft());

        // Starts the endless ticker swing before the base setup runs.
        TickerGotoRight();

        petLeaved = true;

        base.Start();
    }

    /// <summary>
    /// Ends a handle pull: places the player at x 7.99, swaps the handle animation sprite back for
    /// the player sprite, and sets the handle to respond immediately to the next click.
    /// </summary>
    public void StopPullHandle()
    {
        player.SetPosition(7.99f);
        handleAnim.GetComponent<SpriteRenderer>().enabled = false;
        player.gameObject.GetComponent<SpriteRenderer>().enabled = true;

        GameManager.instance.EnablePlayer();
        handle.gameObject.SetActive(true);
        handle.GetComponent<ClickHandlerCallLevelManger>().responseImmediately = true;
    }

    void Update () {

        SetClockTime();

        if (rabbit.Satisfied && cat.Satisfied && !isUnlocked)
        {
            // Disabling both colliders locks the solution in. The door opens 5 s later, and the
            // player stays frozen until OpenDoor.
            isUnlocked = true;
            rabbit.GetComponent<CircleCollider2D>().enabled = false;
            cat.GetComponent<CircleCollider2D>().enabled = false;
            Invoke("PlayPassAnimation", 1f);
            Invoke("PlayPassSFX", 1.2f);
            Invoke("PlayUnlockSFX", 2.5f);
            Invoke("OpenDoor", 5f);
            GameManager.instance.DisablePlayer();

        }

        if(!lanternState.Active &&  !lightSfxPlayed)
        {
            lightOffSFX.Play();
            lightSfxPlayed = true;
        }

        base.Update();
    }

    private void PlayPassAnimation()
    {
        passAnim.SetActive(true);
    }

    private void PlayPassSFX()
    {
        audioSource.clip = ballBlinkSFX;
        audioSource.Play();
    }

    private void PlayUnlockSFX()
    {
        audioSource.clip = unlockSFX;
        audioSource.Play();
    }
    private void OpenDoor()
    {
        door.GetComponent<AudioSource>().Play();
        door.GetComponent<Animator>().SetTrigger("Activate");
        door.GetComponent<ObjectState>().Satisfied = true;
        GameManager.instance.EnablePlayer();
    }

    #region backGroundTicker

    private void TickerGotoLeft()
    {
        // Each swing lasts 0.625 s, and Invoke schedules the opposite swing for when it ends.
        // iTween.Stop first cancels any rotation still running, so only one tween drives the
        // ticker.
        Hashtable itweenHS = new Hashtable();
        itweenHS.Add("time", 0.625f);
        itweenHS.Add("z", -4);
        itweenHS.Add("easetype", "linear");
        itweenHS.Add("oncomplete", "TickerGotoRight");
        iTween.Stop(ticker);
        iTween.RotateTo(ticker, itweenHS);

        Invoke("TickerGotoRight", 0.625f);
    }

    private void TickerGotoRight()
    {
        Hashtable itweenHS = new Hashtable();
        itweenHS.Add("time", 0.625f);
        itweenHS.Add("z", 4);
        itweenHS.Add("easetype", "linear");
        itweenHS.Add("oncomplete", "TickerGotoLeft");
        iTween.Stop(ticker);
        iTween.RotateTo(ticker, itweenHS);

        Invoke("TickerGotoLeft", 0.625f);
    }

    #endregion

    #region on handle click

    private void OnHandleClick()
    {
        // Disables both colliders and hides the player while the handle animation plays. The sound
        // follows at 0.3 s, the chain move at 0.6 s and restored controls at 3 s.
        lantern.enabled = false;
        handle.enabled = false;

        handleAnim.GetComponent<SpriteRenderer>().enabled = true;
        handleAnim.SetTrigger("Trigger");

        handle.gameObject.SetActive(false);
        
        GameManager.instance.DisablePlayer();
        player.GetComponent<SpriteRenderer>().enabled = false;

        Invoke("PlayHandleSFX", 0.3f);
        Invoke("MoveToTargetPosition", 0.6f);
        Invoke("OnMoveFinished", 3f);
    }

    private void PlayHandleSFX()
    {
        audioSource.clip = handleSFX;
        audioSource.Play();
    }

    private void MoveToTargetPosition()
    {
        iTween.Stop(chain);
        Hashtable itweenHS = new Hashtable();
        itweenHS.Add("time", 3f);
        itweenHS.Add("y", positions[count]);
        itweenHS.Add("easetype", "easeOutCubic");
        iTween.MoveTo(chain, itweenHS);

        // With count 0 the chain goes to the lower height with the lamp-down sound; with count 1
        // it goes to the upper height with the lamp-up sound.
        if (count == 0)
        {
            audioSource.clip = lampDownSFX;
            audioSource.Play();
        }
        else
        {
            audioSource.clip = lampUpSFX;
            audioSource.Play();
        }
    }

    private void OnMoveFinished()
    {
        // The lantern is clickable again only after the count-0 move; count then toggles from 0 to
        // 1 or from 1 back to 0.
        lantern.enabled = 0 == count;
        handle.enabled = true;

        if (++count > 1)
        {
            count = 0;
        }
    }
    #endregion
    
    #region on clock update

    void SetClockTime()
    {
        System.DateTime time = System.DateTime.Now;
        // The hour hand gets fractional hours on a 12-hour dial; for example, 15:30 gives 3 + 0.5
        // = 3.5. The minute hand gets whole minutes.
        hourPoint.SetTime(time.Hour % 12 + time.Minute / 60.0f);
        minPoint.SetTime(time.Minute);
    }
    #endregion
}
