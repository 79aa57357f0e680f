/*
 * Opens the link URL on click without the base click response, and shows the hand cursor while
 * hovered.
 */
using UnityEngine;

public class ClickHandlerLink : ClickHandler
{
    public string link;

    public override void HandleClick()
    {
        Application.OpenURL(link);
    }

    private void OnMouseEnter()
    {
        GameManager.instance.EnableHandCursor();
    }

    private void OnMouseExit()
    {
        GameManager.instance.DisableHandCursor();
    }
}
