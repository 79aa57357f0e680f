/*
 * When this state is left, calls StopDirectMusic on the current level manager, which must be a
 * LevelManagerLevel6 for the call to reach it.
 */
using UnityEngine;

public class DirectMusicBehavior : StateMachineBehaviour {
    
    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        (GameManager.instance.levelManager as LevelManagerLevel6).StopDirectMusic();
    }

}
