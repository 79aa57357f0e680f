/*
 * When the bark state ends, calls OnCrowBark on the current level manager, which must be a
 * LevelManagerLevel0.
 */
using UnityEngine;

public class CrowBarkBehavior : StateMachineBehaviour {

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        
        (GameManager.instance.levelManager as LevelManagerLevel0).OnCrowBark();
    }

}
