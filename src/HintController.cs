/*
 * Shows a hint icon above the boy or the first pet, and each LateUpdate sets its world position
 * from scratch using that character's position and height. ShowOnBoy pops the icon in with a fade
 * and a scale overshoot, then either plays the exclamation animation and fades out after 2 s, or
 * triggers the bulb animation after 1.4 s. ShowOnPet triggers the bulb after 0.9 s. The collider
 * is switched off when showing and back on through OnEnterBulbFlash. Awake must cache the collider
 * before any show call.
 */
using UnityEngine;
using System.Collections;

public class HintController : ClickHandler {
	public GameObject bubble;

	// hint target
	private float basePosY;
	private PlayerController player;
	private PetController pet;

	// target type
	private CharacterType targetType;

	// controllers
	private CircleCollider2D cc2d;

	// bubble object
	private GameObject bubbleObj;

	public void ShowOnBoy(bool showExclamationMark = false) {
		player = GameManager.instance.player;
		targetType = CharacterType.Boy;

		// The collider stays off until OnEnterBulbFlash enables it.
		cc2d.enabled = false;

		// fade + fold out
		iTween.FadeTo(gameObject, 0, 0);
		iTween.FadeTo(gameObject, 1, 0.2f);
		iTween.ScaleTo(gameObject, new Vector3(1.2f, 1.2f, 1), 0.2f);

		var hashtable = new Hashtable();
		hashtable.Add("time", 0.2f);
		hashtable.Add("delay", 0.2f);
		hashtable.Add("x", 1f);
		hashtable.Add("y", 1f);
		iTween.ScaleTo(gameObject, hashtable);

		if (showExclamationMark) {
			PlayExclamationMarkAnimation();
			// FadeOut then schedules Hide 0.22 s later, just after its 0.2 s tweens end.
			Invoke("FadeOut", 2);
		} else {
			Invoke("PlayBulbAnimation", 1.4f);
		}

	}

	public void ShowOnPet() {
		pet = GameManager.instance.GetPet(0);
		targetType = CharacterType.Pet;

		cc2d.enabled = false;

		// move down
		var hashtable = new Hashtable();
		hashtable.Add("time", 0.3f);
		hashtable.Add("y", this.transform.position.y - 0.05f);
		hashtable.Add("easetype", "linear");
		iTween.MoveTo(gameObject, hashtable);

		Invoke("PlayBulbAnimation", 0.9f);
	}

	/// <summary>
	/// Calls for the other character are ignored, so hiding the pet's hint leaves the boy's hint
	/// alone.
	/// </summary>
	public void Disable(CharacterType type) {
		if (type == targetType) {
			Destroy(bubbleObj);

			// hide myself also
			gameObject.SetActive(false);
		}
	}

	public void OnEnterBulbFlash() {
		cc2d.enabled = true;
	}

	public override void HandleClick() {
		// should not be clickable
	}

	private void Awake() {
		cc2d = GetComponent<CircleCollider2D>();
	}

	private void LateUpdate() {
		SetPosition();
	}

	private void PlayBulbAnimation() {
		GetComponent<Animator>().SetTrigger("Bulb");
	}

	private void PlayExclamationMarkAnimation() {
		GetComponent<Animator>().SetTrigger("Single");
	}

	private void FadeOut() {
		iTween.FadeTo(gameObject, 0, 0.2f);
		iTween.ScaleTo(gameObject, new Vector3(0.1f, 0.1f, 1), 0.2f);
		Invoke("Hide", 0.22f);
	}

	private void Hide() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// With no live target, the icon goes to the origin. For the pet, the icon sits 0.4 right when
	/// it faces right or 0.57 left otherwise; for example, a pet at x 2 facing left with height 1
	/// gives (1.43, 3.05, 0).
	/// </summary>
	private void SetPosition() {
		bool isFacingRight = true;
		float targetPos = 0;
		float height = 0;

		// pick top and position to show on
		if (targetType == CharacterType.Boy && player) {
			isFacingRight = player.IsFacingRight();
			targetPos = player.charaPosition + (isFacingRight ? 0.1f : 0.1f);
			height = player.charaHeight + 2.42f;
		} else if (targetType == CharacterType.Pet && pet) {
			isFacingRight = pet.IsFacingRight();
			targetPos = pet.charaPosition + (isFacingRight ? 0.4f : -0.57f);
			height = pet.charaHeight + 2.05f;
		}

		// convert to actual position
		transform.position = new Vector3(targetPos, height, 0);
	}
}
