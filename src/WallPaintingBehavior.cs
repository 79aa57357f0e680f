/*
 * Reveals a painting through the material's _Ratio mask after the player stands idle in a position
 * range for timeToStay, and layers music as paintings finish. While turning, the reveal runs
 * forward or winds back with the player's presence, and a per-painting loop fades alongside it. On
 * completion it notifies the level manager and, after a second, plays harp, pad, track and string
 * clips chosen by the level's painting count, which CheckHarp and CheckString later fade out or
 * hand off.
 */
using UnityEngine;
using System.Collections.Generic;

public class WallPaintingBehavior : MonoBehaviour {
	
	const float VOLUM_RATIO = 1f;

	Material mtr;

	// Attributes
	public float minPos;
	public float maxPos;
	public float timeToStay;
	public float speed = 0.1f;

	public bool needPlayer = true;

	public PlayerController player;
	public Texture maskTex;
	public float startAlpha;

	public AudioSource asFadeInOut;
	public AudioSource asFinish;
	public AudioSource asHarp;
	public AudioSource asPad;
	public AudioSource asTrack;

	public List<AudioClip> acFadeInOut;
	public List<AudioClip> acFinish;
	public List<AudioClip> acHarp;
	public List<AudioClip> acPad;
	public List<AudioClip> acTrack;
	public List<AudioClip> acString;

	// Member Variables
	float timeCount;

	bool isTurning;
	bool isTurned;
	bool isReverse;
	bool boyChecked;

	float checkTime;

	int paintingCount;

	bool isLastPainting;

	/// <summary>
	/// Both properties re-read the level manager on each access, so PaintingCount always reflects
	/// the level's current count.
	/// </summary>
	LevelManagerLevel05 lm { get { return GameManager.instance.levelManager as LevelManagerLevel05; } }
	int PaintingCount { get { return (GameManager.instance.levelManager as LevelManagerLevel05).count; } }

	AudioSource asStringLoop;
	AudioSource asStringTail;
	
	void Start () 
	{
		mtr = GetComponent<SpriteRenderer>().material;
		mtr.SetTexture("_BlendTex", maskTex );
		mtr.SetFloat("_StartAlpha", startAlpha);

		checkTime = 0.2f;
		// The last painting skips all audio and turns as soon as the player is idle in range,
		// since timeCount >= 0 already holds.
		isLastPainting = timeToStay <= 0;
	}
	
	void Update () 
	{
		if (!isLastPainting) {
			CheckHarp();
			CheckString();
		}

		if (isTurned) {
			return;
		}

		if (!isTurning) {
			if (!isTurned) {
				// The range is exclusive at both ends; leaving it or moving resets the wait and
				// fades the loop out.
				if (player.charaPosition > minPos && player.charaPosition < maxPos && player.IsIdle()) {
					timeCount += Time.deltaTime;

					if (!isLastPainting) {
						if (!asFadeInOut.isPlaying) {
							asFadeInOut.clip = acFadeInOut[PaintingCount];
							asFadeInOut.volume = 1;
							asFadeInOut.Play();
							lm.AddSound(asFadeInOut);
						}else if (asFadeInOut.volume < 1) {
							asFadeInOut.volume += 1 * Time.deltaTime;
						}
					}

					if (timeCount >= timeToStay)
					{
						Turn();
						timeCount = 0;
					}
				}
				else {
					timeCount = 0;

					if (!isLastPainting && asFadeInOut.isPlaying) {
						if ( asFadeInOut.volume > 0) {
							asFadeInOut.volume -= 1 * Time.deltaTime;
							if (asFadeInOut.volume <= 0) {
								asFadeInOut.Stop();
								lm.RemoveSound(asFadeInOut);
							}
						}
					}
				}
			}
		}
		else // isTurning
		{			
			// Reverses only when a player is required and they leave the range or stop idling;
			// without needPlayer the reveal always advances.
			isReverse = needPlayer && (player.charaPosition <= minPos || player.charaPosition >= maxPos || !player.IsIdle());

			if (!isLastPainting) {
				if (asFadeInOut.isPlaying) {
					if ( isReverse && asFadeInOut.volume > 0) {
						asFadeInOut.volume -= VOLUM_RATIO * Time.deltaTime;
						if (asFadeInOut.volume <= 0) {
							asFadeInOut.Stop();
							lm.RemoveSound(asFadeInOut);
						}
					}
					else if (!isReverse && asFadeInOut.volume < 1) {
						asFadeInOut.volume += VOLUM_RATIO * Time.deltaTime;
					}
				}else {
					if (!isReverse) {
						asFadeInOut.clip = acFadeInOut[PaintingCount];
						asFadeInOut.volume = 1;
						asFadeInOut.Play();
						lm.AddSound(asFadeInOut);
					}
				}
			}

			if (!isTurned) {
				timeCount += Time.deltaTime * (isReverse ? -1 : 1);

				// Example: a speed of 0.1 reaches ratio 1 after ten seconds of net forward time.
				float ratio = timeCount * speed;
				mtr.SetFloat("_Ratio", ratio);

				if (ratio >= 1) {
					if (!isLastPainting) {
						asFinish.clip = acFinish[PaintingCount];
						asFinish.Play();
						lm.AddSound(asFinish);

						Invoke("PlayHarpAudio", 1);
					}

					player.StopLookingUp();

					// CheckHarp compares this stored value with the live count and fades the harp
					// out once they differ.
					paintingCount = PaintingCount + 1;
					lm.OnPaintingTurned();
					isTurned = true;
				}else if (ratio < 0) {
					isReverse = false;
					isTurning = false;
				}

				// The look-up fires once per forward pass; a reverse clears boyChecked so it can
				// fire again.
				if (!boyChecked && ratio > checkTime && player.IsIdle()) {
					player.StartLookingUp();
					boyChecked = true;

					if (isLastPainting) {
						if ((player.IsFacingRight() && player.charaPosition >= 10.76f) ||
						(!player.IsFacingRight() && player.charaPosition <= 9.8f)) {
							player.Flip();
						}
					}
				}else if (boyChecked && isReverse) {
					boyChecked = false;
				}
			}
			else if (!isLastPainting) {
				if ( asFadeInOut.isPlaying && asFadeInOut.volume > 0) {
					asFadeInOut.volume -= 1 * Time.deltaTime;
					if (asFadeInOut.volume <= 0) {
						asFadeInOut.Stop();
						lm.RemoveSound(asFadeInOut);
					}
				}
			}
		}
	}

	public void Turn()
	{
		isTurning = true;
	}

	void PlayHarpAudio()
	{
		// Example: count 1 plays harp and pad 0 with the pad looping; count 2 plays index 1 plus
		// track 0; count 3 plays index 2 and track 1 and starts the string loop.
		if (PaintingCount > 3) {
			return;
		}
		int harpIndex = PaintingCount - 1;
		asHarp.clip = acHarp[harpIndex];
		asHarp.Play();
		lm.AddSound(asHarp);
		
		asPad.clip = acPad[harpIndex];
		asPad.Play();
		asPad.loop = (harpIndex == 0);
		lm.AddSound(asPad);

		harpIndex--;
		if (harpIndex >= 0 && harpIndex < 2)
		{
			asTrack.clip = acTrack[harpIndex];
			asTrack.Play();
			lm.AddSound(asTrack);

			if (harpIndex == 1 && null == asStringLoop)
			{
				asStringLoop = CloneAudioSource(asTrack);
				asStringLoop.clip = acString[0];
				asStringLoop.loop = true;
				// Scheduled on the DSP clock to start exactly when the track clip ends; the loop
				// is created only once.
				asStringLoop.PlayScheduled( AudioSettings.dspTime + asTrack.clip.length);
				lm.AddSound(asStringLoop);
			}
		}
	}

	AudioSource CloneAudioSource(AudioSource source)
	{
		// Copying the whole GameObject carries over the source's AudioSource settings.
		var clonedTrack = Instantiate(source.gameObject) as GameObject;
		var audioSource = clonedTrack.GetComponent<AudioSource>();
		clonedTrack.transform.parent = transform;
		audioSource.volume = 1;
		return audioSource;
	}

	void CheckHarp()
	{
		if( null != asHarp && asHarp.isPlaying && PaintingCount != paintingCount )
		{
			asHarp.volume -= 1 * Time.deltaTime;
			if (asHarp.volume <= 0) {
				asHarp.Stop();
				lm.RemoveSound(asHarp);
				Destroy(asHarp.gameObject);
			}
		}
	}

	void CheckString()
	{
		// Runs once, when the count reaches 4 during the string loop: the loop ends after its
		// current pass, then the tail clip plays, then the third track clip.
		if (null != asStringLoop && asStringLoop.isPlaying && PaintingCount >= 4 && null == asStringTail)
		{
			double time = AudioSettings.dspTime;
			// Example: an 8 s loop clip that is 3 s in ends in 5 s; a 4 s tail then starts the
			// track 9 s from now.
			time += asStringLoop.clip.length - asStringLoop.time;

			asStringLoop.loop = false;

			asStringTail = CloneAudioSource(asTrack);
			asStringTail.clip = acString[1];
			asStringTail.loop = false;
			asStringTail.PlayScheduled(time);
			lm.AddSound(asStringTail);

			time += asStringTail.clip.length;
			asTrack.clip = acTrack[2];
			asTrack.loop = false;
			asTrack.PlayScheduled(time);
			lm.AddSound(asTrack);
		}
	}
}
