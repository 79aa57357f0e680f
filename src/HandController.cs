/*
 * Animates a hand marker in a two-step bob using iTween, where a 0.5 s eased dip chains by name
 * into a 0.5 s linear return. ShowOnBoy and ShowOnPet bob once above a character, fade out and
 * then deactivate the object. Show bobs endlessly around the current local position, horizontally
 * if rotated and vertically otherwise. After FollowCamera, each LateUpdate shifts the hand by the
 * camera's movement; otherwise, while a character is targeted, it snaps world x to that character.
 * Start must cache the camera before LateUpdate uses it.
 */
using UnityEngine;
using System.Collections;

public class HandController : MonoBehaviour {
	/// <summary>
	/// NONE marks a Show call, so LateUpdate does no character x-tracking.
	/// </summary>
	private const uint BOY = 0;
	private const uint PET = 1;
	private const uint NONE = 2;

	/// <summary>
	/// GetTargetPos uses these as the x offsets for characters facing left and right, and
	/// LEFT_OFFSET also sets the bob depth.
	/// </summary>
	private const float LEFT_OFFSET = 0.15f;
	private const float RIGHT_OFFSET = -0.1f;

	private float basePosX;
	private float basePosY;

	private PlayerController player;
	private PetController pet;

	private uint targetType;
	private bool isOneOff;

	private Transform cameraTf;
	private Vector3 cameraBasePos;

	private bool isRotated;
	private bool followCamera;

	public void FollowCamera() {
		followCamera = true;
	}

	public void ShowOnBoy() {
		player = GameManager.instance.player;
		// For example, charaHeight 1.0 gives a rest local y of 6.51, and the dip goes to 6.36.
		basePosY = player.charaHeight + 5.51f;
		targetType = BOY;
		isOneOff = true;
		isRotated = false;
		SetLocalPositionY(basePosY);
		PlayAnimation();
	}

	public void ShowOnPet(int index) {
		pet = GameManager.instance.GetPet(index);
		basePosY = pet.charaHeight + 5.29f;
		targetType = PET;
		isOneOff = true;
		isRotated = false;
		SetLocalPositionY(basePosY);
		PlayAnimation();
	}

	public void Show(bool rotated = false) {
		// The current local position becomes the rest point that every loop returns to.
		basePosX = transform.localPosition.x;
		basePosY = transform.localPosition.y;
		targetType = NONE;
		isOneOff = false;
		isRotated = rotated;
		PlayAnimation();
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	private void Start() {
		cameraTf = GameObject.FindWithTag("MainCamera").transform;
		cameraBasePos = GameObject.FindWithTag("MainCamera").transform.position;
	}

	private void LateUpdate() {
		if (followCamera) {
			// Subtracting the camera delta moves the hand with the camera: if the camera goes from
			// x 0 to 2, the delta is -2 and the hand gains +2.
			transform.position -= cameraBasePos - cameraTf.position;
			// Rebasing here means the next frame applies only new camera motion.
			cameraBasePos = cameraTf.position;
		} else if (targetType != NONE) {
			// Only world x is overwritten, so the tweened local y bob still shows.
			float x = GetTargetPos();
			var position = transform.position;
			position.x = x;
			transform.position = position;
		}
	}

	private void PlayAnimation() {
		// cancel any playin' iTween already
		iTween.Stop(gameObject);

		var hashtable = new Hashtable();
		hashtable.Add("time", 0.5f);
		hashtable.Add("islocal", true);
		hashtable.Add("easetype", "easeOutQuad");
		// iTween sends oncomplete by name to this object, so PlaySecondAnimation runs once the dip
		// ends.
		hashtable.Add("oncomplete", "PlaySecondAnimation");
		if (isRotated) {
			hashtable.Add("x", basePosX - LEFT_OFFSET);
		} else {
			hashtable.Add("y", basePosY - LEFT_OFFSET);
		}
		iTween.MoveTo(gameObject, hashtable);

		hashtable = new Hashtable();
		// A zero-time fade back to full opacity undoes the fade-out left by an earlier one-off
		// show.
		hashtable.Add("time", 0);
		hashtable.Add("alpha", 1);
		iTween.FadeTo(gameObject, hashtable);
	}

	private void PlaySecondAnimation() {
		var hashtable = new Hashtable();
		hashtable.Add("time", 0.5f);
		hashtable.Add("islocal", true);
		hashtable.Add("easetype", "linear");
		// Looping shows call PlayAnimation again, which makes an endless cycle; one-off shows end
		// by deactivating.
		hashtable.Add("oncomplete", isOneOff ? "OnAnimationFinished" : "PlayAnimation");
		if (isRotated) {
			hashtable.Add("x", basePosX);
		} else {
			hashtable.Add("y", basePosY);
		}
		iTween.MoveTo(gameObject, hashtable);

		// if it's one off play then hide the hand afterwards
		if (isOneOff) {
			hashtable = new Hashtable();
			hashtable.Add("time", 0.3f);
			// The fade runs from 0.15 s to 0.45 s, so it finishes before the 0.5 s move ends and
			// the object deactivates.
			hashtable.Add("delay", LEFT_OFFSET);
			hashtable.Add("alpha", 0);
			iTween.FadeTo(gameObject, hashtable);
		}
	}

	private void OnAnimationFinished() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns character x plus -0.1 if it faces right, or +0.15 if not; for example, x 3 facing
	/// left gives 3.15. With no live target, it gives 0 + -0.1.
	/// </summary>
	private float GetTargetPos() {
		bool isFacingRight = true;
		float charaPosition = 0;

		if (targetType == BOY && player) {
			isFacingRight = player.IsFacingRight();
			charaPosition = player.charaPosition;
		} else if (targetType == PET && pet) {
			isFacingRight = pet.IsFacingRight();
			charaPosition = pet.charaPosition;
		}

		return (charaPosition + (isFacingRight ? RIGHT_OFFSET : LEFT_OFFSET));
	}

	private void SetLocalPositionY(float y) {
		var position = transform.localPosition;
		position.y = y;
		transform.localPosition = position;
	}
}
