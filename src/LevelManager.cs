/*
 * Base class for each level's script. Start registers the level with GameManager, which resets
 * camera limits, and shows the player. Update leaves the level once both the player and the pet
 * have left, and fades queued AudioSources linearly over AUDIO_FADE_TIME seconds. Subclasses
 * override the virtual hooks for story, next scene and leaving.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class LevelManager : MonoBehaviour {

	protected const float AUDIO_FADE_TIME = 2.0f;

	public float cameraMinPos;
	public float cameraMaxPos;
	public float cameraMaxMoveSpeed;
	public float cameraSpeedUp;
	public float playerMinPos;
	public float playerMaxPos;
	public float petMinPos;
	public float petMaxPos;
	public PlayerController player;
	public EdgeDetectorBehavior petLeaveCollider;

	public bool isDark;
	public bool reverseUpstairs;

	public ScreenFader screenFader;
	
	protected bool playerLeaved = false;
	protected bool petLeaved = false;
	
	protected List< AudioSource > fadeInAudioList;
	protected List< AudioSource > fadeOutAudioList;

	protected float audioFadeRatio;

	public virtual bool IsCameraFixed()
	{
		return true;
	}

	public virtual void PlayStory()
	{
	}

	public virtual bool HasPet()
	{
		return false;
	}

	public void CallFunction( string name )
	{
		// Runs the named method on this component through Invoke instead of a direct call.
		Invoke( name, 0.0f );
	}

	/// <summary>
	/// By default returns no next level, with "LoadingUpstairs" as the loading scene.
	/// </summary>
	public virtual string GetNextLevel( out string loadingScene )
	{
		loadingScene = "LoadingUpstairs";
		return string.Empty;
	}

	public virtual void PlayerLeaveLevel( bool isRight )
	{
		playerLeaved = true;
		GameManager.instance.DisablePlayer();
	}

	public virtual void PetLeaveLevel()
	{
		petLeaved = true;
		GameManager.instance.DisablePet();
	}


	public virtual void OnLeft()
	{
	}


	[HideInInspector]
	public delegate void DelegateOnStoryFinished();

	protected virtual void Start()
	{
		GameManager.instance.levelManager = this;
		if( GameManager.instance.player ) {
			GameManager.instance.EnablePlayer();
			GameManager.instance.player.Show();
		}

		fadeInAudioList = new List< AudioSource >();
		fadeOutAudioList = new List< AudioSource >();
		// Volume changes by 0.5 per second, so a full fade takes 2 seconds.
		audioFadeRatio = 1.0f / AUDIO_FADE_TIME;
	}

	protected virtual void Update()
	{
		if( playerLeaved && petLeaved ) {
			GameManager.instance.LeaveLevel( true );
		}

		// Iterates over a copy so that finished sources can be removed from the list during the
		// loop.
		foreach( AudioSource source in fadeInAudioList.ToArray() ) {
			source.volume += Time.deltaTime * audioFadeRatio;

			if( source.volume >= 1 ) {
				fadeInAudioList.Remove( source );
			}
		}
		for( int i=fadeOutAudioList.Count-1; i>=0; --i ) {
			AudioSource source = fadeOutAudioList[i];
			source.volume -= Time.deltaTime * audioFadeRatio;
			
			// A fade-out ends at volume 0.1 and then snaps to 0; iterating backwards keeps removal
			// from skipping entries.
			if( source.volume <= 0.1f ) {
				source.volume = 0.0f;
				fadeOutAudioList.Remove( source );
			}
		}
	}

	protected void AudioStopFading( AudioSource source )
	{
		fadeInAudioList.Remove( source );
		fadeOutAudioList.Remove( source );
	}

	protected void AudioFadeIn( AudioSource source )
	{
		fadeInAudioList.Add( source );
	}

	protected void AudioFadeOut( AudioSource source )
	{
		fadeOutAudioList.Add( source );
	}
}
