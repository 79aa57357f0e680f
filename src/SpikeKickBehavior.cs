/*
 * When the kick state ends, calls OnSpikeShake on the current level manager, which must be a
 * LevelManagerLevel0.
 */
using UnityEngine;

public class SpikeKickBehavior : StateMachineBehaviour {

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        
        (GameManager.instance.levelManager as LevelManagerLevel0).OnSpikeShake();
    }
}
