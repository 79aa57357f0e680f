/*
 * When the fly-off state ends, calls OnCrowFlyOff on the current level manager, which must be a
 * LevelManagerLevel0.
 */
using UnityEngine;

public class CrowFlyOffBehavior : StateMachineBehaviour {

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        
        (GameManager.instance.levelManager as LevelManagerLevel0).OnCrowFlyOff();
    }
}
