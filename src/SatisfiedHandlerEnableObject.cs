/*
 * Turns this object's sprite renderer, animator and circle collider on or off to match the value
 * passed by the base handler. Each component follows only if its enable flag is set and the
 * component exists. Active and satisfied changes are treated identically.
 */
using UnityEngine;

public class SatisfiedHandlerEnableObject : SatisfiedHandler
{
    /**
    * Public Fields
    */
    public bool enableRenderer;
    public bool enableAnimator;
    public bool enableCollider;

    /**
     * Public Methods
     */
    override protected void handleActive(bool isActive)
    {
        // Components whose flag is off are left as they are; a missing component is skipped
        // without error.
        if (enableRenderer)
        {
            SpriteRenderer rd = GetComponent<SpriteRenderer>();
            if (rd)
            {
                rd.enabled = isActive;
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
            // Only a CircleCollider2D is toggled; other collider types on the object are
            // untouched.
            CircleCollider2D col = GetComponent<CircleCollider2D>();
            if (col)
            {
                col.enabled = isActive;
            }
        }
    }

    override protected void handleSatisfied(bool isSatisfied)
    {
        if (enableRenderer)
        {
            SpriteRenderer rd = GetComponent<SpriteRenderer>();
            if (rd)
            {
                rd.enabled = isSatisfied;
            }
        }

        if (enableAnimator)
        {
            Animator anim = GetComponent<Animator>();
            if (anim)
            {
                anim.enabled = isSatisfied;
            }
        }

        if (enableCollider)
        {
            CircleCollider2D col = GetComponent<CircleCollider2D>();
            if (col)
            {
                col.enabled = isSatisfied;
            }
        }
    }
}
