/*
 * When the climb state ends, calls OnUpstairsAnimationFinished on the current LevelManagerLevel5
 * and then destroys the animated object.
 */
using UnityEngine;

public class WalkUpstairsBehavior : StateMachineBehaviour {

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        
        (GameManager.instance.levelManager as LevelManagerLevel5).OnUpstairsAnimationFinished();

        Destroy(animator.gameObject);
    }

}
