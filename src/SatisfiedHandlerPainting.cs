/*
 * Shows one of several paired sprites, chosen by SetIndex, in its active or inactive form as the
 * targets' active or satisfied state changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SatisfiedHandlerPainting : SatisfiedHandler
{
    /**
     * Public Fields
     */
    public List<Sprite> activeSprites;
    public List<Sprite> inactiveSprites;
    public bool isRight;
    
    /**
     * Private Fields
     */
    private int index;

    /**
     * Public Methods
     */
    public void SetIndex(int value)
    {
        // The index is clamped to both lists: value 5 with 4 active and 3 inactive sprites gives
        // index 2, and a negative value gives 0.
        index = Mathf.Max(0, value);
        index = Mathf.Min(index, activeSprites.Count - 1);
        index = Mathf.Min(index, inactiveSprites.Count - 1);
        SpriteRenderer rd = GetComponent<SpriteRenderer>();
        // SetIndex always shows the inactive form, whatever the current state.
        rd.sprite = inactiveSprites[index];
    }

    override protected void handleActive(bool isActive)
    {
        SpriteRenderer rd = GetComponent<SpriteRenderer>();
        rd.sprite = isActive ? activeSprites[index] : inactiveSprites[index];
    }

    override protected void handleSatisfied(bool isSatisfied)
    {
        SpriteRenderer rd = GetComponent<SpriteRenderer>();
        rd.sprite = isSatisfied ? activeSprites[index] : inactiveSprites[index];
    }
}
