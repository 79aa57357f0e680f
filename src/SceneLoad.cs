using UnityEngine;

// On each scene's main camera: StartSplash fades the screen to black over the given seconds,
// then loads the named scene. A splash that has begun runs to its scene; another StartSplash
// meanwhile does nothing.
public class SceneLoad : MonoBehaviour {

	GUITexture fader;
	string sceneName;
	float duration;
	float elapsed;
	bool isSplashing = false;

	public void StartSplash( string scene, float seconds )
	{
		if( isSplashing ) {
			return;
		}

		sceneName = scene;
		duration = seconds;
		elapsed = 0.0f;
		isSplashing = true;

		fader.enabled = true;
		fader.pixelInset = new Rect( 0, 0, Screen.width, Screen.height );
		fader.color = Color.clear;
	}

	void Awake()
	{
		fader = GetComponent< GUITexture >();
	}

	void Update()
	{
		if( !isSplashing ) {
			return;
		}

		elapsed += Time.deltaTime;
		fader.color = Color.Lerp( Color.clear, Color.black, elapsed / duration );

		if( elapsed >= duration ) {
			isSplashing = false;
			Application.LoadLevel( sceneName );
		}
	}
}
