/*
 * Fades a full-screen GUITexture between black and clear. ScreenFadeIn starts it black and eases
 * it to clear, while ScreenFadeOut starts it clear and eases it to black. Update moves the color
 * toward the target each frame, and Awake must cache the texture before either call.
 */
using UnityEngine;

public class ScreenFader : MonoBehaviour {
	private GUITexture guiTexture;
	private bool fadeIn;
	private bool fadeOut;
	private float fadeSpeed;

	public void ScreenFadeIn(float time = 2.0f) {
		// cover the screen at the camera's position
		var position = Camera.main.transform.position;
		guiTexture.enabled = true;
		guiTexture.pixelInset = new Rect(position.x, position.y, Screen.width, Screen.height);
		guiTexture.color = Color.black;
		fadeIn = true;
		// For example, time 2 gives fadeSpeed 0.5, and at 60 fps each frame closes about 0.83% of
		// the remaining gap, so the fade slows near its end rather than landing exactly at time.
		fadeSpeed = 1.0f / time;
	}

	public void ScreenFadeOut(float time = 3.0f) {
		// cover the screen at the camera's position
		var position = Camera.main.transform.position;
		guiTexture.enabled = true;
		guiTexture.pixelInset = new Rect(position.x, position.y, Screen.width, Screen.height);
		guiTexture.color = Color.clear;
		fadeIn = false;
		fadeOut = true;
		fadeSpeed = 1.0f / time;
	}

	public void Disable() {
		guiTexture.enabled = false;
	}

	private void Awake() {
		guiTexture = GetComponent<GUITexture>();
	}

	private void Update() {
		// If both flags are set, fading to clear takes priority.
		if (fadeIn) {
			FadeToClear();
		} else if (fadeOut) {
			FadeToBlack();
		}
	}

	private void FadeToClear() {
		guiTexture.color = Color.Lerp(guiTexture.color, Color.clear, fadeSpeed * Time.deltaTime);
	}

	private void FadeToBlack() {
		guiTexture.color = Color.Lerp(guiTexture.color, Color.black, fadeSpeed * Time.deltaTime);
	}
}
