/*
 * Leaves the level toward isRight when there is no target or the target's ObjectState is
 * satisfied. Otherwise it plays the locked sound and shows a lock bubble over the player. When
 * needPlayerBeClose is set, Update watches for satisfaction, then sets breakLimitation and a
 * 5-unit targetPosOffset.
 */
using UnityEngine;

public class ClickHandlerExit : ClickHandler
{
    public GameObject target;

    public bool isRight = true;

    public override void HandleClick()
    {
        if (null == target)
        {
            GameManager.instance.levelManager.PlayerLeaveLevel(isRight);

            return;
        }

        ObjectState state = target.GetComponent<ObjectState>();

        if (state && state.Satisfied)
        {
            GameManager.instance.levelManager.PlayerLeaveLevel(isRight);
        }
        else
        {
            AudioSource source = GetComponent<AudioSource>();

            if (source)
            {
                source.Play();
            }

            GameManager.instance.player.StartThinking(BubbleContentType.LOCK);
        }
    }

    private void Update()
    {
        if (!needPlayerBeClose || null == target)
        {
            return;
        }

        ObjectState state = target.GetComponent<ObjectState>();

        if (state && state.Satisfied)
        {
            breakLimitation = true;
            targetPosOffset = 5.0f;
        }
    }
}
