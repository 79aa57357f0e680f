/*
 * Toggles an on/off state on each click and applies it to the ObjectState. Depending on the flags,
 * it also applies the state to the SpriteRenderer, Animator and CircleCollider2D. isActive starts
 * from defaultActive, so the first click switches to the opposite. With isOneOff, the component
 * disables itself after one click.
 */
using UnityEngine;

public class ClickHandlerEnableObject : ClickHandler
{
    public bool enableRenderer;
    public bool enableAnimator;
    public bool enableCollider;

    public bool defaultActive;

    private bool isActive;

    public bool isOneOff = true;

    private void Awake()
    {
        isActive = defaultActive;
    }

    public override void HandleClick()
    {
        // Disabling a component does not stop direct calls to HandleClick, so this check is what
        // makes isOneOff hold.
        if (!this.enabled)
        {
            return;
        }

        isActive = !isActive;

        SetActive(isActive);

        if (enableRenderer)
        {
            SpriteRenderer renderer = GetComponent<SpriteRenderer>();

            if (renderer)
            {
                renderer.enabled = isActive;
            }
        }

        if (enableAnimator)
        {
            Animator anim = GetComponent<Animator>();

            if (anim)
            {
                anim.enabled = isActive;
            }
        }

        if (enableCollider)
        {
            CircleCollider2D collider = GetComponent<CircleCollider2D>();

            if (collider)
            {
                collider.enabled = isActive;
            }
        }

        if (isOneOff)
        {
            this.enabled = false;
        }

        base.HandleClick();
    }
}
