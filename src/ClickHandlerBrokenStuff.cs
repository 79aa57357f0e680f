/*
 * Starts the level 5 story on click and skips the base click response.
 */
using UnityEngine;

public class ClickHandlerBrokenStuff : ClickHandler
{
    public override void HandleClick()
    {
        (GameManager.instance.levelManager as LevelManagerLevel5).PlayStory();
    }
}
