/*
 * Starts level 6 music direction on each click unless Enabled has been set to false; the base
 * click response does not run.
 */
using UnityEngine;

public class ClickHandlerMusicSheetStand : ClickHandler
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

            lm.StartDirectMusic();
        }
    }
}
