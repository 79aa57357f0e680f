/*
 * Starts the player's walk loop on entering this state and, when leaving it, restarts the loop
 * only if the Frame parameter is negative.
 */
using UnityEngine;

public class WalkBehavior : StateMachineBehaviour {
    
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        PlayerController ctr = animator.gameObject.GetComponent<PlayerController>();
        ctr.EnterWalkLoop();

    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        // A Frame of 0 or more lets the exit pass without calling ContinueWalkLoop.
        if (animator.GetInteger("Frame") < 0) {
            
            PlayerController ctr = animator.gameObject.GetComponent<PlayerController>();
            ctr.ContinueWalkLoop();
        }
    }

}
