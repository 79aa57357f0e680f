/*
 * A click starts the player thinking with the configured bubble type and skips base handling.
 */
using UnityEngine;

public class ClickHandlerTriggerThinking : ClickHandler
{
    public BubbleContentType thinkingType;

    public override void HandleClick()
    {
        GameManager.instance.player.StartThinking(thinkingType);
    }
}
