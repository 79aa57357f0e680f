/*
 * When the shrink state ends, calls OnSpikeShrink on the current level manager, which must be a
 * LevelManagerLevel0 for the call to work.
 */
using UnityEngine;

public class SpikeShrinkBehavior : StateMachineBehaviour {

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        
        (GameManager.instance.levelManager as LevelManagerLevel0).OnSpikeShrink();
    }
}
