/*
 * On entering this state, calls OnEnterBulbFlash on the HintController attached to the same
 * animated object, so it can start the bulb flash.
 */
using UnityEngine;

public class HintBulbBehavior : StateMachineBehaviour {

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        HintController ctr = animator.gameObject.GetComponent<HintController>();
        ctr.OnEnterBulbFlash();
    }
}
