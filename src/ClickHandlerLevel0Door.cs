/*
 * A door that behaves differently before and after the level 0 tower appears. Before, a click
 * opens it plainly and disables the player, then re-enables the player with a thinking bubble
 * after 1 s. The level manager is asked to show the hand after 2 s, and the door closes with a
 * sound after 3 s. After, the first click with needPlayerBeClose set lights the ground and player
 * shadow and opens briefly; later clicks run the center-exit walk. Update also drops and fades the
 * leave animation once it is active.
 */
using UnityEngine;
using System.Collections;

public class ClickHandlerLevel0Door : ClickHandlerCenterExit
{
    public GameObject lightOnGround;
    public GameObject playerShadow;

    public AudioClip sfxOpen;
    public AudioClip sfxClose;

    private float time;
    private bool isOpen;
    private Animator animator;
    private AudioSource audioSource;
    private bool startMovingAnim = false;

    public override void HandleClick()
    {
        // Clicks are ignored while the door is open.
        if (isOpen)
            return;

        bool lightUp = (GameManager.instance.levelManager as LevelManagerLevel0).HasTowerAppear();

        if (lightUp)
        {
            // needPlayerBeClose works as a one-time switch here: clearing it sends the next lit
            // click down the exit path.
            if (needPlayerBeClose)
            {
                lightOnGround.SetActive(true);
                playerShadow.SetActive(true);

                needPlayerBeClose = false;
            }
            else
            {
                base.HandleClick();

                return;
            }
        }

        animator.SetTrigger(lightUp ? "OpenLight" : "Open");
        audioSource.clip = sfxOpen;
        audioSource.Play();

        // 0.5 s for the lit door and 3 s for the dark one; Update counts this down before closing.
        time = lightUp ? 0.5f : 3.0f;
        isOpen = true;

        if (!lightUp)
        {
            GameManager.instance.DisablePlayer();

            Invoke("PlayerThinking", 1.0f);
            Invoke("CallLMToShowHand", 2.0f);
        }
    }

    protected override void Start()
    {
        base.Start();

        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        startMovingAnim = false;
    }

    protected override void Update()
    {
        if (leaveAnim && leaveAnim.activeSelf)
        {
            SpriteRenderer renderer = leaveAnim.GetComponent<SpriteRenderer>();

            // From the named frame on, the renderer is moved to the BackgroundObject layer at
            // order 5; the check repeats every frame while the animation is active.
            if ("boy leaving05" == renderer.sprite.name && "Background" != renderer.sortingLayerName)
            {
                renderer.sortingLayerName = "BackgroundObject";
                renderer.sortingOrder = 5;
            }

            // Runs once: stops any tween on the animation, moves it to y=-3.8 over 0.3 s and fades
            // it to alpha 0 over 1 s.
            if (!startMovingAnim)
            {
                iTween.Stop(leaveAnim);

                Hashtable moveAttr = new Hashtable();
                moveAttr.Add("y", -3.8f);
                moveAttr.Add("time", 0.3f);
                moveAttr.Add("easetype", "linear");

                iTween.MoveTo(leaveAnim.gameObject, moveAttr);

                Hashtable fadeAttr = new Hashtable();
                fadeAttr.Add("alpha", 0);
                fadeAttr.Add("time", 1.0f);
                fadeAttr.Add("easetype", "linear");

                iTween.FadeTo(leaveAnim.gameObject, fadeAttr);

                startMovingAnim = true;
            }
        }

        if (isOpen)
        {
            time -= Time.deltaTime;

            if (time < 0)
            {
                // Read again at close time, so the close sound plays only for the dark door.
                bool lightUp = (GameManager.instance.levelManager as LevelManagerLevel0).HasTowerAppear();

                animator.SetTrigger("Close");
                isOpen = false;

                if (!lightUp)
                {
                    audioSource.clip = sfxClose;
                    audioSource.Play();
                }
            }
        }

        // Runs the center-exit check, which starts the leave animation once the player touches
        // leaveCollider.
        base.Update();
    }

    private void PlayerThinking()
    {
        GameManager.instance.player.StartThinking(BubbleContentType.NONE);
        GameManager.instance.EnablePlayer();
    }

    private void CallLMToShowHand()
    {
        (GameManager.instance.levelManager as LevelManagerLevel0).OnDoorClicked();
    }
}
