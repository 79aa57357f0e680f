/*
 * On entering its animator state, reports that the player has left the level and destroys the
 * animated object.
 */
using UnityEngine;

public class LeaveBehavior : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameManager.instance.levelManager.PlayerLeaveLevel(true);
        Destroy(animator.gameObject);
    }
}
