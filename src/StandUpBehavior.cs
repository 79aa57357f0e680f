/*
 * When the stand-up state ends, calls OnStandUpFinish on the current LevelManagerLevel0.
 */
using UnityEngine;

public class StandUpBehavior : StateMachineBehaviour {

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        (GameManager.instance.levelManager as LevelManagerLevel0).OnStandUpFinish();
    }
}
