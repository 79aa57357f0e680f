/*
 * Keeps this object following the main camera's movement, scaled by speed, as a parallax layer.
 */
using UnityEngine;

public class SkyBehavior : MonoBehaviour
{
	public float speed;
	
	Vector3 basePos;
	
	Transform cameraTf;
	Vector3 cameraBasePos;
	
	void Awake()
	{
		basePos = transform.position;
		cameraTf = GameObject.FindWithTag("MainCamera").transform;
		cameraBasePos = cameraTf.position;
	}
	
	void Update()
	{
		// Example: with speed 0.5, a camera move of 4 to the right moves this object 2 to the
		// right.
		transform.position = basePos - (cameraBasePos - cameraTf.position) * speed;
	}
}
