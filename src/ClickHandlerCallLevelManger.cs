/*
 * On click, calls the level-manager function named by funcName, resets the hand cursor and runs
 * the base response.
 */
using UnityEngine;

public class ClickHandlerCallLevelManger : ClickHandler
{
    public string funcName;

    public bool useCustomCursor;

    public override void HandleClick()
    {
        GameManager.instance.levelManager.CallFunction(funcName);

        // Called directly so the hand cursor is cleared even though the mouse has not left the
        // object.
        OnMouseExit();

        base.HandleClick();
    }

    private void OnMouseEnter()
    {
        if (useCustomCursor)
        {
            GameManager.instance.EnableHandCursor();
        }
    }

    private void OnMouseExit()
    {
        if (useCustomCursor)
        {
            GameManager.instance.DisableHandCursor();
        }
    }
}
