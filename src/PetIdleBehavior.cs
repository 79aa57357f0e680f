/*
 * On entering this state, calls EnterIdle on the PetController attached to the animated object.
 */
using UnityEngine;

public class PetIdleBehavior : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        PetController ctr = animator.gameObject.GetComponent<PetController>();
        ctr.EnterIdle();
    }
}
