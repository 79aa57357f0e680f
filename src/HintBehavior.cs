/*
 * On entering this state, calls EnterHint on the PlayerController attached to the animated object.
 */
using UnityEngine;

public class HintBehavior : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        PlayerController ctr = animator.gameObject.GetComponent<PlayerController>();
        ctr.EnterHint();
    }
}
