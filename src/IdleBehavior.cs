/*
 * On entering this state, calls EnterIdle on the PlayerController attached to the animated object.
 */
using UnityEngine;

public class IdleBehavior : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        PlayerController ctr = animator.gameObject.GetComponent<PlayerController>();
        ctr.EnterIdle();
    }

}
