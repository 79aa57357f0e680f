/*
 * On entering this state, calls EnterFall on the PetController attached to the animated object.
 */
using UnityEngine;

public class PetFallBehavior : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        PetController ctr = animator.gameObject.GetComponent<PetController>();
        ctr.EnterFall();
    }
}
