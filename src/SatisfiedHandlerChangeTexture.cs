/*
 * Swaps this sprite between activeSprite and inactiveSprite when the targets' active or satisfied
 * state changes; both flags map to the same pair.
 */
using UnityEngine;

public class SatisfiedHandlerChangeTexture : SatisfiedHandler
{
    /**
     * Public Fields
     */
    public Sprite activeSprite;
    public Sprite inactiveSprite;

    /**
     * Public Methods
     */
    override protected void handleActive(bool isActive)
    {
        SpriteRenderer rd = GetComponent<SpriteRenderer>();
        rd.sprite = isActive ? activeSprite : inactiveSprite;
    }

    override protected void handleSatisfied(bool isSatisfied)
    {
        SpriteRenderer rd = GetComponent<SpriteRenderer>();
        rd.sprite = isSatisfied ? activeSprite : inactiveSprite;
    }
}
