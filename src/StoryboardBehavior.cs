/*
 * Plays a storyboard. After Play, the background fades in, each cut shows for its listed length in
 * turn, then the callback runs and the background fades out. Pressing S before the fade-out skips
 * straight to the callback and hides the whole object. The object is re-centred on the main camera
 * every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryboardBehavior : MonoBehaviour {

	public GameObject bg;
	public List<GameObject> cuts;
	public List<float> cutLength;

	LevelManager.DelegateOnStoryFinished callback;

	bool fadeIn;
	bool fadeOut;
	const float fadeSpeed = 1;

	int curCut;
	float bgAlpha;

	bool isPlaying;
	
	public void Play(LevelManager.DelegateOnStoryFinished func)
	{
		fadeIn = true;
		isPlaying = true;
		callback = func;
	}

	void PlayCut()
	{
		// curCut has already been advanced, so curCut - 1 is the cut now on screen.
		int lastCut = curCut - 1;
		if (lastCut >= 0) {
			cuts[lastCut].SetActive(false);
		}
		
		// Past the last cut, the callback fires once and the fade-out begins.
		if (curCut >= cuts.Count) {
			fadeOut = true;
			callback();
			return;
		}
		
		cuts[curCut].SetActive(true);
		
		// cutLength is indexed in step with cuts, so it needs one entry per cut.
		Invoke("PlayCut", cutLength[curCut]);
		curCut ++;
	}
	
	void Update () {

		if (Input.GetKeyDown(KeyCode.S) && isPlaying && !fadeOut) {
			CancelInvoke("PlayCut");
			callback();
			gameObject.SetActive(false);

			return;
		}

		Vector3 cameraPos = Camera.main.transform.position;
		transform.position = new Vector3(cameraPos.x, cameraPos.y, 0);

		if (fadeIn) {
			bgAlpha += fadeSpeed * Time.deltaTime;
			if (bgAlpha >= 1) {
				fadeIn = false;

				PlayCut();
			}
		}
		else if (fadeOut) {
			bgAlpha -= fadeSpeed * Time.deltaTime;
			if (bgAlpha <= 0) {
				fadeOut = false;
				isPlaying = false;
			}
		}
		bgAlpha = Mathf.Clamp01(bgAlpha);
		SpriteRenderer rd = bg.GetComponent<SpriteRenderer>();
		Color c = rd.color;
		c.a = bgAlpha;
		rd.color = c;
	}
}
