/*
 * When the spin state ends, calls OnSpinFinished on the object's NoteBehavior and then switches
 * off its animator.
 */
using UnityEngine;

public class NoteSpinBehavior : StateMachineBehaviour {

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.gameObject.GetComponent<NoteBehavior>().OnSpinFinished();
        // Disabling the animator after the callback keeps the note from animating any further.
        animator.enabled = false;        
    }
}
