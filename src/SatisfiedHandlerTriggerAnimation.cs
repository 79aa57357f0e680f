/*
 * Drives the Animator on this object when the base handler reports an active or satisfied change,
 * optionally firing a trigger and setting a bool that follows or inverts the reported flag.
 */
using UnityEngine;

public class SatisfiedHandlerTriggerAnimation : SatisfiedHandler {
	public bool useTrigger;
	public string triggerString;
	public bool useBool;
	public string boolString;
	public bool useInverseBoolValue;
	public bool useInteger;
	public string integerString;
	
	protected override void handleActive(bool isActive)
	{
		Animator animator = GetComponent<Animator>();
		// Without an Animator component, both handlers do nothing.
		if(animator) {
			if(useTrigger) {
				animator.SetTrigger(triggerString);
			}
			if(useBool) {
				animator.SetBool(boolString, useInverseBoolValue ? !isActive : isActive);
			}
			if(useInteger) {

			}
		}
	}
	
	protected override void handleSatisfied (bool isSatisfied)
	{
		Animator animator = GetComponent<Animator>();
		if(animator) {
			if(useTrigger) {
				animator.SetTrigger(triggerString);
			}
			if(useBool) {
				animator.SetBool (boolString, useInverseBoolValue ? !isSatisfied : isSatisfied);
			}
			if(useInteger) {
				
			}
		}
	}
}
