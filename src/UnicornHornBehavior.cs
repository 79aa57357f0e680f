/*
 * Trigger pushes the body downward by force, turns off its hinge motor and marks its state
 * satisfied.
 */
using UnityEngine;

public class UnicornHornBehavior : EdgeDetectorBehavior {
	
	public float force = 500; 
	
	public void Trigger()
	{
		gameObject.GetComponent<Rigidbody2D>().AddForce(-Vector2.up * force);
		gameObject.GetComponent<HingeJoint2D>().useMotor = false;
		gameObject.GetComponent<ObjectState>().Satisfied = true;
	}
}
