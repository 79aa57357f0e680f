/*
 * Reports a Pet-tagged collider entering as an enemy hit to the level manager; DestroyEnemy plays
 * a disappear animation, then after 0.5 seconds destroys the object and closes any drawer.
 */
using UnityEngine;

public class ThornBehavior : MonoBehaviour {

	[HideInInspector]
	public ClickHandlerDrawer drawer;

	public void DestroyEnemy ()
	{
		GetComponent<Animator>().SetTrigger("Disappear");
		Invoke("DestroyGameObject", 0.5f);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if ("Pet" == other.gameObject.tag) {
			var levelManager = GameManager.instance.levelManager as LevelManagerLevel4;
			levelManager.OnEnemyHit();
		}
	}

	void DestroyGameObject ()
	{
		Destroy(gameObject);
		if(drawer) {
			drawer.Close();
		}
	}
}
