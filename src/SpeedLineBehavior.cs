/*
 * Each time it is enabled, this line hides itself after 0.085 seconds and enables the next line.
 */
using UnityEngine;

public class SpeedLineBehavior : MonoBehaviour {

	public GameObject nextLine;

	void OnEnable ()
	{
		Invoke("ChangeLine", 0.085f);
	}

	void ChangeLine () {
	
		this.gameObject.SetActive(false);
		nextLine.SetActive(true);
	}
}
