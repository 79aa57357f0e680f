/*
 * Destroys the button effect's object as soon as the animator leaves this state.
 */
using UnityEngine;

public class SwitchButtonEffectBehavior : StateMachineBehaviour {

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Destroy(animator.gameObject);
    }
}
