/*
 * Calls OnEnterFly on the animated object's BirdBehavior each time the animator enters this state.
 */
using UnityEngine;

public class BirtFlyBehavior : StateMachineBehaviour
{
    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        animator.gameObject.GetComponent<BirdBehavior>().OnEnterFly();
        
    }

}
