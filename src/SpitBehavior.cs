/*
 * When the spit state ends, calls StopSpit on the current LevelManagerLevel6.
 */
using UnityEngine;

public class SpitBehavior : StateMachineBehaviour {
    

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        (GameManager.instance.levelManager as LevelManagerLevel6).StopSpit();
    }


}
