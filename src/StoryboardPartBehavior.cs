/*
 * Animates one storyboard element from creation. Awake starts optional iTween move and fade
 * tweens, each with its own delay, and Update swaps sprites at the listed times. When a puppet
 * carrying this same component is set, each swap first hands the outgoing sprite to the puppet and
 * replays its fade from alpha 1. Each swap is also brought forward by the puppet's fade time so
 * the two overlap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoryboardPartBehavior : MonoBehaviour {

	public bool isLocal = true;
	
	public bool changePos;
	public Vector3 endPos;
	public float moveStartTime;
	public float moveTime;
	public bool isLinear;
	
	public bool changeSprite;
	public List<float> spriteTime = new List<float> {0, 0, 0, 0, 0, 0};
	public List<Sprite> spriteList;
	public bool usePuppet = true;
	public GameObject puppet;
	public bool changeAlpha;
	public float endAlpha;
	public float alphaStartTime;
	public float alphaTime;

	float time;
	int curSprite;

	SpriteRenderer sprRenderer;

	public void ResetAlpha(float from)
	{
		if (!changeAlpha) {
			return;
		}

		iTween.FadeFrom(gameObject, from, alphaTime);
	}

	void Awake()
	{
		sprRenderer = GetComponent<SpriteRenderer>();

		if (changePos) {
			Hashtable ht = new Hashtable();
			ht.Add("time", moveTime);
			ht.Add("delay", moveStartTime);
			ht.Add("position", endPos);
			ht.Add("islocal", isLocal);
			if (isLinear) {
				ht.Add("easetype", "linear");
			}else {
				ht.Add("easetype", "easeOutQuad");
			}
			iTween.MoveTo(gameObject, ht);
		}
		if (changeAlpha) {
			// Skips the fade when the renderer already sits at endAlpha.
			if (endAlpha != sprRenderer.color.a) {
				Hashtable ht = new Hashtable();
				ht.Add("time", alphaTime);
				ht.Add("delay", alphaStartTime);
				ht.Add("alpha", endAlpha);

				iTween.FadeTo(gameObject, ht);
			}
		}
	}

	void Update()
	{
		time += Time.deltaTime;

		UpdateSprite(time);
	}

	void UpdateSprite (float time) {

		if (!changeSprite) {
			return;
		}
		// Once every listed sprite has been shown, no more swaps happen; spriteTime needs an entry
		// for each sprite.
		if (curSprite >= spriteList.Count) {
			return;
		}

		float resetAlphaTime = 0;
		if (usePuppet && puppet) {
			resetAlphaTime = puppet.GetComponent<StoryboardPartBehavior>().alphaTime;
		}
		// Example: a spriteTime of 2 with a puppet alphaTime of 0.5 swaps at 1.5 seconds.
		if (time >= spriteTime[curSprite] - resetAlphaTime) {

			if (usePuppet && puppet) {
				puppet.GetComponent<SpriteRenderer>().sprite = sprRenderer.sprite;
				puppet.GetComponent<StoryboardPartBehavior>().ResetAlpha(1);
			}
			sprRenderer.sprite = spriteList[curSprite];

			curSprite ++;
		}
	}
}
