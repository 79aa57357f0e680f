/*
 * Toggles a stove open or closed on each click, playing the matching animator trigger, setting the
 * open or close clip on its own audio source and starting or stopping a separate fire loop. Each
 * frame it also follows the lantern's ObjectState, firing Night when the lantern turns inactive
 * and Day when it turns active again.
 */
using UnityEngine;

public class ClickHandlerStove : ClickHandler
{
    public ObjectState lantern;
    public AudioClip openSFX;
    public AudioClip closeSFX;
    public AudioSource fireSFX;

    private bool isOpen;
    private Animator animator;
    private bool isDay = true;

    public override void HandleClick()
    {
        // The trigger is chosen from the state before the flip, so a closed stove gets Open and an
        // open one gets Close.
        animator.SetTrigger(isOpen ? "Close" : "Open");
        isOpen = !isOpen;

        // The clip is only assigned here, not played.
        GetComponent<AudioSource>().clip = isOpen ? openSFX : closeSFX;
        if (isOpen)
        {
            fireSFX.Play();
        }
        else
        {
            fireSFX.Stop();
        }

        base.HandleClick();
    }

    override protected void Start()
    {
        animator = GetComponent<Animator>();
        base.Start();
    }

    private void Update()
    {
        // isDay changes only on a mismatch, so each trigger fires once per lantern change rather
        // than every frame.
        if (isDay && !lantern.Active)
        {
            isDay = false;
            animator.SetTrigger("Night");
        }
        else if (!isDay && lantern.Active)
        {
            isDay = true;
            animator.SetTrigger("Day");
        }
    }
}
