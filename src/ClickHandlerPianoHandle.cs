/*
 * Starts the level 6 handle pull on click while enabled, then deactivates its own GameObject so it
 * cannot be clicked until reactivated.
 */
using UnityEngine;

public class ClickHandlerPianoHandle : ClickHandler
{
    private bool isEnabled = true;

    public bool Enabled
    {
        set { isEnabled = value; }
    }

    public override void HandleClick()
    {
        if (isEnabled)
        {
            LevelManagerLevel6 lm = GameManager.instance.levelManager as LevelManagerLevel6;

            lm.StartPullHandle();

            gameObject.SetActive(false);
        }
    }
}
