/*
 * Destroys the thorn's object as soon as the animator leaves this state.
 */
using UnityEngine;

public class ThornDisappearBehavior : StateMachineBehaviour {

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Destroy(animator.gameObject);
    }
}
