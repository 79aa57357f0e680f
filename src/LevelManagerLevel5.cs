/*
 * Stages a scripted level built on timed Invoke calls. Start hides the player, schedules the first
 * wind gust and turns on the upstairs animation; each gust reschedules itself, animates both
 * candles, and from the second gust on drops the wood. PlayStory fades the screen and music, then
 * after 3 s plays a movie that FinishPlayingStory ends at 45 s, or sooner when S is pressed.
 * FinishPlayingStory rebuilds the scene and hands control back in steps: music and stand-up at 2
 * s, switch button at 4 s, hand hint and controls at 7 s. lockScene, set in PlayStory and cleared
 * at that last step, keeps the wood from dropping in between.
 */
using UnityEngine;

public class LevelManagerLevel5 : LevelManager
{
    /// <summary>
    /// Both bounds are 6, so every gust after the first comes exactly 6 s after the previous one.
    /// </summary>
    const float minTime = 6f;
    const float maxTime = 6f;

    public GameObject pet;
    public Animator wind;
    public Animator woodDrop;
    public Animator leftCandle;
    public Animator rightCandle;
    public GameObject weakPet;
    public GameObject shadow;
    public GameObject stuff;
    public GameObject sideStuff;
    public StoryboardBehavior storyBoardScript;
    public GameObject moviePlayer;
    public MovieTexture movieTexture;
    public ScreenFader screenFader;
    public HandController hand;
    public AudioSource bgm;
    public AudioSource leadPad;
    public AudioSource windSFX;
    public AudioSource woodSFX;
    public AudioClip leadAfterMovie;
    public GameObject upstairsAnim;

    /// <summary>
    /// True from movie start until FinishPlayingStory; it silences the wind gusts and makes the S
    /// skip key active.
    /// </summary>
    bool playingStory;
    int windCount;
    bool lockScene;
    CameraController cameraController;

    public override bool IsCameraFixed()
    {
        return false;
    }

    public override string GetNextLevel(out string loadingScene)
    {
        loadingScene = string.Empty;
        return "LevelDemoEnd";
    }

    public override void PlayStory()
    {
        GameManager.instance.DisablePlayer();
        screenFader.ScreenFadeOut(3);
        AudioFadeOut(bgm);
        AudioFadeOut(leadPad);
        lockScene = true;
        Invoke("GetReadyForPlayMovie", 3);
    }

    public override void OnLeft()
    {
        AudioFadeOut(bgm);
        AudioFadeOut(leadPad);
        base.OnLeft();
    }

    public void OnWoodClick()
    {
        // Disabling the collider makes the wood clickable only once.
        woodDrop.GetComponent<BoxCollider2D>().enabled = false;
        TriggerWoodAnim();
    }

    public void OnUpstairsAnimationFinished()
    {
        GameManager.instance.EnablePlayer();
        GameManager.instance.player.Show();
    }

    protected override void Start()
    {
        base.Start();

        GameManager.instance.player.Hide();
        GameManager.instance.DisablePlayer();
        GameManager.instance.DisableSwitchButton();
        hand.FollowCamera();
        cameraController = Camera.main.GetComponent<CameraController>();

        // The integer overload of Random.Range excludes its upper bound, so Range(2, 3) always
        // gives 2.
        Invoke("PlayWindAnimation", Random.Range(2, 3));
        Invoke("PlayUpstairsAnim", 2);
    }

    protected override void Update()
    {
        if (Input.GetKeyDown(KeyCode.S) && playingStory)
        {
            GetComponent<AudioSource>().Stop();
            CancelInvoke("FinishPlayingStory");
            FinishPlayingStory();
        }

        // The hand hint is hidden as soon as any pet is selected.
        if (GameManager.instance.GetSelectedPet() >= 0 && hand.gameObject.activeSelf)
        {
            hand.Hide();
        }

        base.Update();
    }

    void PlayUpstairsAnim()
    {
        upstairsAnim.SetActive(true);
    }

    void PlayWindAnimation()
    {
        // Rescheduling comes before the story check, so the gust cycle keeps running through the
        // movie and resumes afterwards.
        Invoke("PlayWindAnimation", Random.Range(minTime, maxTime));

        if (playingStory) return;

        // From the second gust on, the wood drops 0.4 s later unless its animator is already
        // enabled, which doubles as a dropped flag.
        if (++windCount >= 2)
        {
            if (!woodDrop.enabled)
            {
                Invoke("TriggerWoodAnim", 0.4f);
            }
        }

        wind.SetTrigger("Blow");
        Invoke("TriggerRightCandle", 0.2f);
        Invoke("TriggerLeftCandle", 0.6f);
        windSFX.Play();
    }

    void TriggerWoodAnim()
    {
        // While lockScene is set, neither a gust nor a click can start the wood animation.
        if (!lockScene)
        {
            woodDrop.enabled = true;
            woodSFX.Play();
        }
    }

    void TriggerLeftCandle()
    {
        leftCandle.SetTrigger("Wind");
    }

    void TriggerRightCandle()
    {
        rightCandle.SetTrigger("Wind");
    }

    void FinishPlayingStory()
    {
        PetController petController = pet.GetComponent<PetController>();

        playerMaxPos = 13.5f;
        playingStory = false;
        // Resetting the count means the wood again needs two gusts after the movie.
        windCount = 0;

        StopMovie();
        screenFader.ScreenFadeIn(2);

        Destroy(weakPet);
        Destroy(shadow);
        Destroy(stuff);
        sideStuff.SetActive(true);
        pet.SetActive(true);
        GameManager.instance.DisablePet();
        petController.FlipPet();
        petController.SetColor(new Color(0.537f, 0.537f, 0.537f));
        player.ResetLimitation();
        player.spritePosition = 7f;
        player.StartStandUpPetReady();
        Camera.main.GetComponent<CameraController>().FollowPlayerImmediately();

        // Staggered follow-ups: music and stand-up at 2 s, switch button at 4 s, hint and controls
        // at 7 s.
        Invoke("PlayBGMAfterMovie", 2);
        Invoke("PlayerStandUp", 2);
        Invoke("EnableSwitchButton", 4);
        Invoke("AfterSwitchButtonEnabled", 7);
    }

    void PlayBGMAfterMovie()
    {
        leadPad.clip = leadAfterMovie;
        leadPad.volume = 1.0f;
        leadPad.Play();
        bgm.volume = 1.0f;
        // Stop before Play restarts the background music from the beginning.
        bgm.Stop();
        bgm.Play();
    }

    void EnableSwitchButton()
    {
        GameManager.instance.EnableSwitchButton();
        GameManager.instance.PlaySwitchButtonAppearAnimation();
    }

    void PlayerStandUp()
    {
        player.StartStandUpPet();
    }

    void AfterSwitchButtonEnabled()
    {
        hand.gameObject.SetActive(true);
        hand.Show(true);
        GameManager.instance.EnablePlayer();
        GameManager.instance.EnablePet();
        // Last step of the hand-back; only now can the wood drop again.
        lockScene = false;
    }

    void GetReadyForPlayMovie()
    {
        screenFader.Disable();
        // Sets the movie quad to 20.48 by 11.52 at y -0.05 while the camera is fixed at 150.
        PlayMovie(movieTexture, 20.48f, 11.52f, -0.05f);
        GetComponent<AudioSource>().Play();
        Invoke("FinishPlayingStory", 45);
        playingStory = true;
    }

    void PlayMovie(MovieTexture mt, float scaleX, float scaleY, float posY)
    {
        // Transform position and scale are struct copies, so they are edited locally and then
        // written back.
        Vector3 scale = moviePlayer.transform.localScale;
        Vector3 position = moviePlayer.transform.position;

        cameraController.SetPosition(150);
        cameraController.FixCamera(true);
        moviePlayer.SetActive(true);
        scale.x = scaleX;
        scale.y = scaleY;
        position.y = posY;
        moviePlayer.transform.localScale = scale;
        moviePlayer.transform.position = position;
        moviePlayer.GetComponent<Renderer>().material.mainTexture = mt;
        mt.loop = false;
        mt.Play();
    }

    void StopMovie()
    {
        // The camera jumps back to the player before being unfixed, so it does not pan from the
        // movie view.
        cameraController.FollowPlayerImmediately();
        cameraController.FixCamera(false);
        moviePlayer.SetActive(false);
    }
}
