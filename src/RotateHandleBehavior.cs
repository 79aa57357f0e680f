/*
 * When the rotate state ends, calls StopRotateHandle on the current level manager, which must be a
 * LevelManagerLevel6 for the call to work.
 */
using UnityEngine;

public class RotateHandleBehavior : StateMachineBehaviour {
    

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        (GameManager.instance.levelManager as LevelManagerLevel6).StopRotateHandle();
    }


}
