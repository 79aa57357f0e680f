/*
 * When the wave state ends, calls StopWave on the current LevelManagerLevel6.
 */
using UnityEngine;

public class WaveBehavior : StateMachineBehaviour {
    

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        (GameManager.instance.levelManager as LevelManagerLevel6).StopWave();
    }


}
