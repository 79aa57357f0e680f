/*
 * One of two sprite buttons showing the boy or pet image. PlayAppearAnimation places the button at
 * an offset start, then slides it back to its saved local position from 2 s to 2.4 s; the back
 * button also shrinks to 0.82 and darkens to half colour in that window. Both buttons fade in and
 * pop from 0.75 through 1.12 to scale 1, with the back button 0.6 s later. At 1.2 s ShowEffect
 * activates the effect object at the same offset and asks the controller for sound. Awake records
 * base transforms before any animation, and ScaleDown and ScaleUp give press feedback relative to
 * baseScale.
 */
using UnityEngine;
using System.Collections;

public class SwitchButton : MonoBehaviour {
	/// <summary>
	/// These are the codes SwitchButtonController passes to ChangeTexture.
	/// </summary>
	public const uint PET = 0;
	public const uint BOY = 1;

	public Sprite boyTex;
	public Sprite petTex;
	public bool isAtFront;
	public GameObject effect;

	private Vector3 baseScale;
	private Vector3 basePosition;
	private Vector3 effectBasePosition;

	private SpriteRenderer rd;
	private SwitchButtonController controller;

	/// <summary>
	/// The controller sets this in its Start so that ShowEffect can reach it.
	/// </summary>
	public SwitchButtonController Controller {
		set { this.controller = value; }
	}

	public void PlayAppearAnimation() {
		var hashtable = new Hashtable();

		// move
		hashtable.Add("time", 0.4f);
		hashtable.Add("delay", 2f);
		hashtable.Add("x", basePosition.x);
		hashtable.Add("y", basePosition.y);
		hashtable.Add("isLocal", true);
		hashtable.Add("easetype", "linear");

		// The front button starts 0.45 left, and the back button starts 0.45 right and 0.18
		// higher; for example, base (1, 2) gives (1.45, 2.18) for the back button.
		transform.localPosition = new Vector3(
			basePosition.x + 0.45f * (isAtFront ? -1 : 1),
			basePosition.y + (isAtFront ? 0 : 0.18f),
			basePosition.z);
		iTween.MoveTo(gameObject, hashtable);

		if (!isAtFront) {
			// shrink
			hashtable = new Hashtable();
			hashtable.Add("time", 0.4f);
			hashtable.Add("delay", 2f);
			// These are absolute scale values reached between 2.0 s and 2.4 s.
			hashtable.Add("x", 0.82f);
			hashtable.Add("y", 0.82f);
			hashtable.Add("easetype", "linear");
			iTween.ScaleTo(gameObject, hashtable);

			// darken
			var color = GetComponent<SpriteRenderer>().color;
			hashtable = new Hashtable();
			hashtable.Add("time", 0.4f);
			hashtable.Add("delay", 2f);
			// RGB is halved and alpha is kept.
			hashtable.Add("Color", new Color(color.r * 0.5f, color.g * 0.5f, color.b * 0.5f, color.a));
			hashtable.Add("easetype", "linear");
			iTween.ColorTo(gameObject, hashtable);
		}

		float delay = (isAtFront ? 0 : 0.6f);

		// fade
		hashtable = new Hashtable();
		hashtable.Add("time", 0.3f);
		hashtable.Add("delay", delay);
		// FadeFrom starts at alpha 0 and returns to the current alpha.
		hashtable.Add("a", 0);
		hashtable.Add("easetype", "linear");
		iTween.FadeFrom(gameObject, hashtable);

		// unfold
		hashtable = new Hashtable();
		hashtable.Add("time", 0.3f);
		hashtable.Add("delay", delay);
		hashtable.Add("x", 1.12f);
		hashtable.Add("y", 1.12f);
		hashtable.Add("easetype", "linear");
		// The button starts at 75% of base scale, and the fold to 1 begins 0.4 s after the pop.
		transform.localScale = baseScale * 0.75f;
		iTween.ScaleTo(gameObject, hashtable);

		// fold
		hashtable = new Hashtable();
		hashtable.Add("time", 0.2f);
		hashtable.Add("delay", 0.4f + delay);
		hashtable.Add("x", 1f);
		hashtable.Add("y", 1f);
		hashtable.Add("easetype", "linear");
		iTween.ScaleTo(gameObject, hashtable);

		// show effect
		Invoke("ShowEffect", 1.2f);

	}

	public void ScaleDown() {
		transform.localScale = baseScale * 0.9f;
	}

	public void ScaleUp() {
		transform.localScale = baseScale;
	}

	/// <summary>
	/// Any other value leaves the sprite unchanged.
	/// </summary>
	public void ChangeTexture(uint target) {
		if (target == PET) {
			rd.sprite = petTex;
		} else if (target == BOY) {
			rd.sprite = boyTex;
		}
	}

	// Use this for initialization
	void Awake () {
		// save base transform info
		this.baseScale = transform.localScale;
		this.basePosition = transform.localPosition;
		// This becomes the anchor that ShowEffect offsets from each time.
		this.effectBasePosition = effect.transform.localPosition;

		// references
		this.rd = GetComponent<SpriteRenderer>();
	}

	// show and play effect animation
	private void ShowEffect() {
		// play sfx too
		if (controller) {
			// The controller plays the effect sound only once, so calls from both buttons yield
			// one sound.
			controller.PlayEffectSFX();
		}

		effect.SetActive(true);
		// The effect uses the same offset as the button's start position.
		effect.transform.localPosition = new Vector3(
			effectBasePosition.x + 0.45f * (isAtFront ? -1 : 1),
			effectBasePosition.y + (isAtFront ? 0 : 0.18f),
			effectBasePosition.z);
	}

}
