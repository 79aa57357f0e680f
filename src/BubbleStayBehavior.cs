/*
 * Shows the BubbleController's icon for as long as this state plays: entering calls ShowIcon and
 * leaving calls HideIcon.
 */
using UnityEngine;

public class BubbleStayBehavior : StateMachineBehaviour {


    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        
        // The controller may be on this object or on any parent.
        BubbleController ctr = animator.gameObject.GetComponentInParent<BubbleController>();
        ctr.ShowIcon();
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        BubbleController ctr = animator.gameObject.GetComponentInParent<BubbleController>();
        ctr.HideIcon();
    }
}
