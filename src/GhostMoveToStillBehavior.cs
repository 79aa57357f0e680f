/*
 * When this state is left, calls OnMoveFinished on the GhostController attached to the same
 * animated object, reporting that the move is done.
 */
using UnityEngine;

public class GhostMoveToStillBehavior : StateMachineBehaviour {

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        GhostController controller = animator.gameObject.GetComponent<GhostController>();
        controller.OnMoveFinished();
    }
}
