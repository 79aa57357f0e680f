/*
 * When the shaking state ends, calls StopShake on the current level manager, which must be a
 * LevelManagerLevel6.
 */
using UnityEngine;

public class PianoShakingBehavior : StateMachineBehaviour {
    
    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        (GameManager.instance.levelManager as LevelManagerLevel6).StopShake();
    }

}
