/*
 * When the suck state ends, calls StopSuck on the current LevelManagerLevel6.
 */
using UnityEngine;

public class SuckerBehavior : StateMachineBehaviour {

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        (GameManager.instance.levelManager as LevelManagerLevel6).StopSuck();
    }
}
