/*
 * Cycles the sprite through spriteList on each click, wrapping to index 0. It marks the object
 * satisfied and active only when the shown index equals targetIndex.
 */
using UnityEngine;

public class ClickHandlerChangeTexture : ClickHandler
{
    public System.Collections.Generic.List<Sprite> spriteList;
    public int startIndex;
    public int targetIndex;

    private int currentIndex;

    protected override void Start()
    {
        // Start does not call SetState, so the satisfied state is first set on the first click.
        currentIndex = startIndex;

        SetTexture();

        base.Start();
    }

    public override void HandleClick()
    {
        // With 3 sprites and the index at 2, a click wraps to 0.
        if (++currentIndex >= spriteList.Count)
        {
            currentIndex = 0;
        }

        SetState();

        SetTexture();

        base.HandleClick();
    }

    private void SetTexture()
    {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();

        // An index outside the list leaves the current sprite in place.
        if (renderer && currentIndex >= 0 && currentIndex < spriteList.Count)
        {
            renderer.sprite = spriteList[currentIndex];
        }
    }

    private void SetState()
    {
        bool isSatisfied = currentIndex == targetIndex;
        SetSatisfied(isSatisfied);
        SetActive(isSatisfied);
    }
}
