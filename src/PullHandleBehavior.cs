/*
 * When the pull state ends, calls StopPullHandle on the active level manager if it is a
 * LevelManagerLevel6 or a LevelManagerLevel2; with any other level nothing happens.
 */
using UnityEngine;

public class PullHandleBehavior : StateMachineBehaviour {
    

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        LevelManager levelManager = GameManager.instance.levelManager;
        if (levelManager is LevelManagerLevel6) 
            ((LevelManagerLevel6)levelManager).StopPullHandle();
        else if (levelManager is LevelManagerLevel2)
            ((LevelManagerLevel2)levelManager).StopPullHandle();
    }


}
