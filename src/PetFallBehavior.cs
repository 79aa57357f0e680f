/*
 * On entering this state, calls EnterDrop on the PetController, the same call the drop state
 * makes.
 */
using UnityEngine;

public class PetFallBehavior : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        PetController ctr = animator.gameObject.GetComponent<PetController>();
        ctr.EnterDrop();
    }
}
