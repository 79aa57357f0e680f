/*
 * On entering this state, tells the current level manager the pet has left, then destroys the
 * animated object.
 */
using UnityEngine;

public class PetLeaveBehavior : StateMachineBehaviour {

    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        GameManager.instance.levelManager.PetLeaveLevel();
        Destroy(animator.gameObject);

    }
}
