/*
 * Places count copies of obj in a row to its right, each offset by the object's rendered width.
 */
using UnityEngine;

public class StripBgBehavior : MonoBehaviour {

	public GameObject obj;
	public int count;
	// Use this for initialization
	void Start () {

		float range = obj.GetComponent<Renderer>().bounds.size.x;
		Vector3 prevPos = obj.transform.position;
		for (int i = 0; i < count; i ++) {
			prevPos += new Vector3(range, 0, 0);
			Instantiate(obj, prevPos, obj.transform.rotation);
		}
	}
}
