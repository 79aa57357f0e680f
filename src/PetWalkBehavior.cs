/*
 * At the end of each pass through the walk state, chooses between looping again and winding down,
 * based on the animator's Walk parameter.
 */
using UnityEngine;

public class PetWalkBehavior : StateMachineBehaviour {
    
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        PetController ctr = animator.gameObject.GetComponent<PetController>();

        // While Walk is still true the loop continues; once it is false the pet goes to its
        // walk-to-idle step.
        if (animator.GetBool("Walk")) {
            ctr.ContinueWalkLoop();
        } else {
            ctr.EnterWalkToIdle();
        }

    }

}
