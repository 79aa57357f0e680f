/*
 * When this state is left, calls HandlePlayerFinishInteractive on the shared GameManager instance.
 */
using UnityEngine;

public class InteractiveCompleteBehavior : StateMachineBehaviour {


    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        GameManager.instance.HandlePlayerFinishInteractive();
    }
}
