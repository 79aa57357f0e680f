/*
 * Scripts the opening level as a chain of timed scenes: an opening movie, a falling scene, a ghost
 * that moves ahead of the player, a crow and spike scene, and a lamp that lights up and starts a
 * tower movie before control returns. ghostStep tracks progress: Update advances it from the
 * player's position in steps 1 to 3, and the public On... callbacks advance it afterwards. Most
 * transitions are chained through Invoke with fixed delays, so the timings in Start, SwitchView,
 * LightOn and PlayTowerMovie depend on each other. BGMAudio, sfxAudio and crowAudio are reused by
 * swapping their clip before each Play.
 */
using UnityEngine;
using System.Collections;

public class LevelManagerLevel0 : LevelManager
{
    private int loopCount = 0;

    private const bool IGNORE_FALL_PART = false;

    /// <summary>
    /// Bounds in seconds for the random delay between crow blinks; CrowBlink picks a fresh value in
    /// this range each time it reschedules itself.
    /// </summary>
    private float minBlinkTime = 3f;
    private float maxBlinkTime = 6f;

    /// <summary>
    /// Reference x for FocusOnCrow: the player's distance past it becomes playerPosOffset, which
    /// shifts the ghost's target and the shock effect.
    /// </summary>
    private const float PLAYER_STOP_POS = 15.5f;

    public Animator ball;
    public GameObject fallingBg;
    public GameObject speedLine;
    public GameObject foreground;

    public Animator ghost;
    public Animator fallAnim;
    public Animator crow;
    public Animator spike;
    public Animator spikeShadow;
    public Animator spikeShadow2;
    public ClickHandlerSpike spikeCollider;
    public GameObject lightOnDoor;
    public GameObject lightInDoor;
    public GameObject lightFrontDoor;
    public GameObject candleLight;

    public Animator lamp;
    public GameObject ghostFlyToLamp;

    public BoxCollider2D doorCollider;

    public GameObject tower;
    public GameObject doorOpenLight;
    
    public AudioClip fallBGM;
    public AudioClip levelBGM;
    public AudioClip towerMovieBGM;

    public AudioClip crowBark;
    public AudioClip crowFly;
    public AudioClip lightOn;

    public GameObject moviePlayer;

    public MovieTexture towerMovieTexture;
    public MovieTexture openingMovieTexture;

    public AudioSource sfxAudio;    //for sfx
    public AudioClip hitLanternSFX;
    public AudioClip boyKickSFX;
    public AudioClip spikeDisappearSFX;

    public HandController hand;

    public GameObject lampCollider;

    public ScreenFader screenFader;

    public GameObject ghostShock;

    private AudioSource BGMAudio;   //for BGM

    public AudioSource pad;

    public AudioSource crowAudio;

    #region ghost

    private GhostController ghostController;
    /// <summary>
    /// Stage counter for the sequence: 0 during the intro, 1 after standing up, 2 and 3 as the
    /// player walks right, 4 and 5 while the ghost heads to 27.4, and 6 after the lamp click.
    /// Update and OnGhostMoveFinished branch on it.
    /// </summary>
    private int ghostStep = 0;
    private float ghostTime = 0f;

    /// <summary>
    /// Seconds between ghost retries in step 3. Retries also need crowShowFinished, and
    /// StopCrowShow sets this to 4 before that happens, so 99 never triggers a retry. After the
    /// first retry it becomes 15.
    /// </summary>
    private float ghostRetryInterval = 99f;

    #endregion

    private bool hasTowerAppear = false;
    
    private CameraController cameraController;

    private bool crowShowFinished = false;

    /// <summary>
    /// Player x minus PLAYER_STOP_POS when the crow scene starts. For example, a stop at 16.2 gives
    /// 0.7, so the ghost target 16.1 becomes 16.8.
    /// </summary>
    private float playerPosOffset = 0f;

    /// <summary>
    /// Set by OnKickSpike; once true, CrowBark no longer barks.
    /// </summary>
    private bool isSpikeKicked = false;

    public override string GetNextLevel(out string loadingScene)
    {
        loadingScene = string.Empty;
        return "Level0.5";
    }

    public bool HasTowerAppear()
    {
        return this.hasTowerAppear;
    }

    /// <summary>
    /// Swaps the fall animation for the real player, placed at x -2.72 and flipped. It then sends
    /// the ghost toward x 8 and moves ghostStep from 0 to 1, so Update begins watching the player.
    /// </summary>
    public void OnStandUpFinish()
    {
        PlayerController player = GameManager.instance.player;
        Vector3 pos = player.transform.position;
        player.Show();
        player.Flip();
        player.transform.position = new Vector3(-2.72f, pos.y, pos.z);
        GameManager.instance.EnablePlayer();
        this.fallAnim.gameObject.SetActive(false);
        
        ghostController.MoveTo(8f);
        ghostStep++;
    }

    /// <summary>
    /// Hides the falling ball and reveals the ghost in its place.
    /// </summary>
    public void OnBallLand()
    {
        ball.gameObject.SetActive(false);
        ghost.gameObject.SetActive(true);
    }

    /// <summary>
    /// Makes the spike clickable and sends the ghost to x 15 at the moment of the bark.
    /// </summary>
    public void OnCrowBark()
    {
        spikeCollider.Enable();
        ghostController.MoveTo(15f);
    }

    #region on ghost animation finished

    /// <summary>
    /// Ends the shock effect and gives the ghost back to its controller, whose hide animation is
    /// offset by playerPosOffset to match where the shock was shown.
    /// </summary>
    public void OnGhostShockFinished()
    {
        ghostShock.SetActive(false);
        ghostController.Enable();
        ghostController.PlayHideAnimation(playerPosOffset);
    }

    public void OnGhostHideFinished()
    {
        // Only the first hide returns the camera and schedules StopCrowShow; later hides during
        // step 3 retries do nothing here.
        if (!crowShowFinished)
        {
            cameraController.MoveToPlayer();
            Invoke("StopCrowShow", 2.5f);
            crowShowFinished = true;
        }
    }

    public void OnGhostMoveFinished()
    {
        if (ghostStep == 3)
        {
            // The shock plays only while the crow scene is running and not already showing. It is
            // shifted by playerPosOffset each time it is shown.
            if (!crowShowFinished && !ghostShock.activeSelf)
            {
                ghostController.Disable();
                ghostShock.SetActive(true);
                ghostShock.transform.localPosition += new Vector3(playerPosOffset, 0f, 0f);  
            }
        }
        else if (ghostStep == 4)
        {
            // Step 4 means the earlier MoveTo(27.4) from OnSpikeShrink did not return a positive
            // value. Each move-finished callback retries until it does, then step 5 waits for
            // arrival.
            if (ghostController.MoveTo(27.4f) > 0f)
                ghostStep++;
        }
        else if (ghostStep == 5)
        {
            // The ghost has reached 27.4, so the lamp becomes clickable.
            lampCollider.SetActive(true);
        }
    }

    #endregion

    /// <summary>
    /// Ends the crow scene: raises the player limit from 16 to 45, resets retry timing so the ghost
    /// tries again after 4 s, and shows the hint hand at a fixed spot.
    /// </summary>
    private void StopCrowShow()
    {
        ghostTime = 0f;
        ghostRetryInterval = 4f;

        playerMaxPos = 45f;

        GameManager.instance.EnablePlayer();
        GameManager.instance.player.ResetLimitation();
        player.StopLookingSide();


        cameraController.FixCamera(false);
        spikeCollider.Enable();

        hand.transform.position = new Vector3(18.13f, -3.35f, 0f);
        hand.gameObject.SetActive(true);
        hand.Show(false);
    }

    /// <summary>
    /// Locks the player while the spike plays its kick, and isSpikeKicked stops barks from later
    /// retries. The hand is hidden and moved to a spot that PlayerLookUp later compares against.
    /// </summary>
    public void OnKickSpike()
    {
        GameManager.instance.DisablePlayer();
        isSpikeKicked = true;
        spike.SetTrigger("Kick");
        spikeShadow.SetTrigger("Kick");
        hand.Hide();
        hand.transform.position = new Vector3(32.85f, 4.18f, 0f);
        sfxAudio.clip = boyKickSFX;
        sfxAudio.Play();
    }

    /// <summary>
    /// The fly sound starts 0.1 s after the Flyoff trigger.
    /// </summary>
    public void OnSpikeShake()
    {
        crow.SetTrigger("Flyoff");
        crowAudio.clip = crowFly;
        Invoke("PlayCrowAudio", 0.1f);
    }

    public void OnCrowFlyOff()
    {
        Invoke("SpikeShrink", 0.5f);
        // Deactivating the crow also ends the CrowBlink loop, which checks isActiveAndEnabled
        // before rescheduling.
        crow.gameObject.SetActive(false);
    }

    private void SpikeShrink()
    {
        spike.SetTrigger("Shrink");
        spikeShadow.SetTrigger("Shrink");
        spikeShadow2.SetTrigger("Shrink");
        sfxAudio.clip = spikeDisappearSFX;
        sfxAudio.Play();
    }

    public void OnSpikeShrink()
    {
        // Only acts during step 3, so a repeated shrink callback cannot advance the sequence
        // twice.
        if (ghostStep != 3)
            return;

        GameManager.instance.EnablePlayer();
        this.spike.gameObject.SetActive(false);
        this.spikeShadow.gameObject.SetActive(false);
        this.spikeShadow2.gameObject.SetActive(false);

        ghostStep++;
        // ghostStep goes to 4, and straight on to 5 when the move returns a positive value;
        // otherwise OnGhostMoveFinished retries the move.
        if (ghostController.MoveTo(27.4f) > 0f)
            ghostStep++;
    }

    private void DestroySpike()
    { 
        this.spike.gameObject.SetActive(false);
        this.spikeShadow.gameObject.SetActive(false);
        this.spikeShadow2.gameObject.SetActive(false);
    }

    public void OnDoorClicked()
    {
        // Before the tower appears, a door click re-shows the hint hand if it is hidden.
        if (!hasTowerAppear && !hand.gameObject.activeSelf)
        {
            hand.gameObject.SetActive(true);
            hand.Show(false);
        }
    }

    /// <summary>
    /// Locks the player and removes the lamp collider so the click cannot fire again. It starts the
    /// ending through GhostTurning and moves ghostStep to 6, which Update ignores.
    /// </summary>
    public void OnLampClicked()
    {
        GameManager.instance.DisablePlayer();
        hand.Hide();
        lampCollider.SetActive(false);
        GhostTurning();
        ghostStep++;
    }

    public override void OnLeft()
    {
        AudioFadeOut(GetComponent<AudioSource>());
        AudioFadeOut(pad);
        base.OnLeft();
    }

    protected override void Start()
    {
        base.Start();
        // This limit of 16 holds until StopCrowShow raises it to 45.
        playerMaxPos = 16f;
        petLeaved = true;
        ghostController = ghost.gameObject.GetComponent<GhostController>();
        cameraController = Camera.main.GetComponent<CameraController>();

        BGMAudio = GetComponent<AudioSource>();

        #region disable candle lights

        // The opening movie moves and fixes the camera. SwitchView stops it at 24 s and starts the
        // fall, and the level music replaces the fall music at 42 s.
        PlayMovie(openingMovieTexture, 15.36f, -0.18f);

        GameManager.instance.player.Hide();
        GameManager.instance.DisablePlayer();
        BGMAudio.clip = fallBGM;
        BGMAudio.Play();
        Invoke("PlayLevelBGM", 42f);
        Invoke("SwitchView", 24f);
        Invoke("CrowBlink", Random.Range(minBlinkTime, maxBlinkTime));

        // The lights start invisible through a zero-time fade to alpha 0, which LightOn reverses
        // in the ending.
        Hashtable itweenHS = new Hashtable();
        itweenHS.Add("time", 0);
        itweenHS.Add("alpha", 0);
        iTween.FadeTo(candleLight, itweenHS);
        iTween.FadeTo(lightOnDoor, itweenHS);
        iTween.FadeTo(lightInDoor, itweenHS);
        iTween.FadeTo(lightFrontDoor, itweenHS);

        #endregion
    }

    void GhostStartMove()
    {
        ghostController.MoveTo(8f);
        ghostStep++;
    }

    protected override void Update()
    {
        base.Update();
        switch (ghostStep)
        {
            case 1:
                // Each stage waits for the player to pass a threshold while facing right, then
                // sends the ghost further ahead.
                if (player.charaPosition > 6f && player.IsFacingRight())
                {
                    ghostController.MoveTo(12f);
                    ghostStep++;
                }
                break;
            case 2:
                if (player.charaPosition > 13f && player.IsFacingRight())
                {
                    // Passing x 13 freezes the player and starts the crow scene one second later.
                    GameManager.instance.DisablePlayer();
                    Invoke("FocusOnCrow", 1f);
                    ghostStep++;
                }
                break;
            case 3:
                // Retries fire only after the crow scene ends: the ghost returns to x 17 and the
                // crow barks 1 s later. The first retry comes after 4 s and later ones every 15 s,
                // until OnSpikeShrink moves the sequence past step 3.
                ghostTime += Time.deltaTime;
                if (ghostTime >= ghostRetryInterval && crowShowFinished)
                {
                    ghostController.MoveTo(17f);
                    Invoke("CrowBark", 1f);
                    ghostTime = 0f;

                    if (ghostRetryInterval == 4f)
                    {
                        ghostRetryInterval = 15f;
                    }
                }
                break;
            case 4:
            case 5:
            default:
                break;
        }

    }

    private void PlayLevelBGM()
    {
        // Calls AudioStopFading on the source before resetting its volume to 1 and looping the
        // level track.
        AudioStopFading(BGMAudio);
        BGMAudio.clip = levelBGM;
        BGMAudio.loop = true;
        BGMAudio.volume = 1f;
        BGMAudio.Play();
    }

    private void PlayTowerMovieBGM()
    {
        AudioStopFading(BGMAudio);
        BGMAudio.clip = towerMovieBGM;
        BGMAudio.loop = false;
        BGMAudio.volume = 1f;
        BGMAudio.Play();
    }

    private void SwitchView()
    {
        StopMovie();
        ball.gameObject.SetActive(true);
        // Each object gets two chained tweens: a 5.83 s linear drop, then a final drop delayed by
        // exactly 5.83 s. The second leg takes 1.29 s for fallAnim and 1 s for the ball.
        Hashtable itweenHS = new Hashtable();
        itweenHS.Add("time", 5.83f);
        itweenHS.Add("y", -1.15f);
        itweenHS.Add("easetype", "linear");
        iTween.MoveTo(fallAnim.gameObject, itweenHS);

        itweenHS = new Hashtable();
        itweenHS.Add("time", 1.29f);
        itweenHS.Add("delay", 5.83f);
        itweenHS.Add("y", -4.15f);
        itweenHS.Add("easetype", "linear");
        iTween.MoveTo(fallAnim.gameObject, itweenHS);

        itweenHS = new Hashtable();
        itweenHS.Add("time", 5.83f);
        itweenHS.Add("y", -1.81f);
        itweenHS.Add("easetype", "linear");
        iTween.MoveTo(ball.gameObject, itweenHS);

        itweenHS = new Hashtable();
        itweenHS.Add("time", 1f);
        itweenHS.Add("delay", 5.83f);
        itweenHS.Add("y", -3.64f);
        itweenHS.Add("easetype", "linear");
        iTween.MoveTo(ball.gameObject, itweenHS);

        // Each Land trigger fires when that object's last tween ends: the ball at 6.83 s and the
        // fall animation at 7.12 s.
        Invoke("StartTransforming", 1f + 5.83f);
        Invoke("StartLanding", 1.29f + 5.83f);
    }

    private void StartTransforming()
    {
        ball.SetTrigger("Land");
    }

    private void StartLanding()
    {
        fallAnim.SetTrigger("Land");
    }

    private void CrowBlink()
    {
        // The loop reschedules itself with a random 3 to 6 s delay and stops once the crow is
        // inactive.
        if (!crow.isActiveAndEnabled)
            return;
        crow.SetTrigger("Blink");
        Invoke("CrowBlink", Random.Range(minBlinkTime, maxBlinkTime));
    }

    private void CrowBark()
    {
        if (!isSpikeKicked)
        {
            crow.SetTrigger("Bark");
            crowAudio.clip = crowBark;
            Invoke("PlayCrowAudio", 0.2f);
        }
    }
    
    private void FocusOnCrow()
    {
        // Faces the player right before measuring the offset.
        if (!player.IsFacingRight())
            player.Flip();
        playerPosOffset = player.transform.localPosition.x - PLAYER_STOP_POS;
        player.StartLookingSide(false);
        // The camera pans at 1 s and the ghost starts at 4 s.
        Invoke("MoveCameraToCrow", 1f);
        Invoke("GhostMoveToCrow", 4f);
    }

    private void MoveCameraToCrow()
    {
        cameraController.MoveTo(19.85f);
    }

    private void GhostMoveToCrow()
    {
        // The target x is 16.1 shifted by the player's offset. MoveTo's return value is used as
        // the wait, and the bark is scheduled 0.081 s before it.
        float time = 16.1f + playerPosOffset;
        float delayTime = ghostController.MoveTo(time);
        Invoke("CrowBark", delayTime - 0.081f);
    }

    private void PlayCrowAudio()
    {
        crowAudio.Play();
    }

    #region ending

    private void GhostTurning()
    {
        // Swaps the ghost for its fly-to-lamp object and turns on the lamp animator. The lantern
        // sound follows at 0.7 s, the look-up at 1 s and the lights at 2 s.
        ghostController.gameObject.SetActive(false);
        ghostFlyToLamp.SetActive(true);
        lamp.enabled = true;
        Invoke("PlayHitLanternSFX", 0.7f);
        Invoke("PlayerLookUp", 1f);
        Invoke("LightOn", 2f);
    }

    private void PlayHitLanternSFX()
    {
        sfxAudio.clip = hitLanternSFX;
        sfxAudio.Play();
    }

    private void LightOn()
    {
        // candleLight and lightOnDoor fade in after 0.1 s and the two door lights after 2 s, each
        // over 1 s.
        Hashtable itweenHS = new Hashtable();
        itweenHS.Add("time", 1);
        itweenHS.Add("delay", 0.1f);
        itweenHS.Add("alpha", 1);
        iTween.FadeTo(candleLight, itweenHS);

        iTween.FadeTo(lightOnDoor, itweenHS);
        itweenHS = new Hashtable();
        itweenHS.Add("time", 1);
        itweenHS.Add("delay", 2f);
        itweenHS.Add("alpha", 1);
        iTween.FadeTo(lightInDoor, itweenHS);

        iTween.FadeTo(lightFrontDoor, itweenHS);
        // Relative to LightOn, the light sound plays at 2.1 s, and the music and screen fade out
        // at 4 s over 3 s. The tower music starts at 7.8 s, 0.2 s before the movie at 8 s.
        Invoke("AudioFadeOut", 4f);
        Invoke("ScreenfadeOut", 4f);
        Invoke("PlayTowerMovie", 8f);
        Invoke("PlayTowerMovieBGM", 8f - 0.2f);
        Invoke("PlayLightOnSFX", 2.1f);

    }

    private void PlayLightOnSFX()
    {
        sfxAudio.clip = lightOn;
        sfxAudio.Play();
    }

    private void ScreenfadeOut()
    {
        screenFader.ScreenFadeOut(3f);
    }

    private void PlayTowerMovie()
    {
        // The fader is disabled so the movie can be seen. The music fades at 29 s and the movie
        // ends at 31 s.
        screenFader.Disable();
        PlayMovie(towerMovieTexture, 11.52f, -0.05f);
        Invoke("StopPlayTowerMovie", 31f);
        Invoke("AudioFadeOut", 29f);
    }

    /// <summary>
    /// Puts the tower in the scene and returns control; hasTowerAppear stops door clicks from
    /// showing the hand again.
    /// </summary>
    private void StopPlayTowerMovie()
    {
        StopMovie();
        tower.SetActive(true);
        doorOpenLight.SetActive(true);
        hasTowerAppear = true;
        GameManager.instance.EnablePlayer();
        screenFader.ScreenFadeIn(2f);
        PlayLevelBGM();
        Invoke("PlayerStopLookUp", 2f);
    }

    /// <summary>
    /// A parameterless form so Invoke can call it by name; it fades BGMAudio.
    /// </summary>
    private void AudioFadeOut()
    {
        AudioFadeOut(BGMAudio);
    }

    #endregion

    #region MoviePlayer

    private void PlayMovie(MovieTexture mt, float scaleY, float posY)
    {
        // Keeps the movie player's x scale and x position and overrides only y. The camera is set
        // to 150 and fixed there while the movie plays.
        Vector3 scale = moviePlayer.transform.localScale;
        Vector3 pos = moviePlayer.transform.position;

        cameraController.SetPosition(150f);
        cameraController.FixCamera(true);
        moviePlayer.SetActive(true);
        scale.y = scaleY;
        pos.y = posY;
        moviePlayer.transform.localScale = scale;
        moviePlayer.transform.position = pos;
        moviePlayer.GetComponent<Renderer>().material.mainTexture = mt;
        mt.loop = false;
        mt.Play();
    }

    private void StopMovie()
    {
        // Reverses PlayMovie: the camera snaps back to the player and follows it again.
        cameraController.FollowPlayerImmediately();
        cameraController.FixCamera(false);
        moviePlayer.SetActive(false);
    }

    #endregion

    private void PlayerLookUp()
    {
        // Turns the player toward the hand's x: a player right of the hand ends facing left, and a
        // player left of it ends facing right. For example, charaPosition 30 with the hand at
        // 32.85 flips a left-facing player to face right.
        bool letPlayerLookRight = player.charaPosition > hand.transform.position.x;

        if ((letPlayerLookRight && player.IsFacingRight()) || (!letPlayerLookRight && !player.IsFacingRight()))
            player.Flip(); 
        player.StartLookingUp();
    }

    private void PlayerStopLookUp()
    {
        player.StopLookingUp();
    }
}
