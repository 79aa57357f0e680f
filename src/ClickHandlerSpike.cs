/*
 * Hides the spike after a click and tells the level 0 manager. Enable shows the spike again only
 * if it was never clicked.
 */
using UnityEngine;

public class ClickHandlerSpike : ClickHandler
{
    private bool isSpikeClicked = false;

    public override void HandleClick()
    {
        base.HandleClick();

        gameObject.SetActive(false);

        isSpikeClicked = true;

        (GameManager.instance.levelManager as LevelManagerLevel0).OnKickSpike();
    }

    public void Enable()
    {
        if (!isSpikeClicked)
        {
            gameObject.SetActive(true);
        }
    }
}
