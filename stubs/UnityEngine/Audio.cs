// Stand-in for the Unity engine: audio clips and sources. Nothing is heard; a source plays on
// the host's clock for its clip's length, or until stopped when it loops; a loop turned off
// plays the pass in progress to its end. With playOnAwake (Unity's default) a source plays when
// its object first awakes or turns active.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool playOnAwake = true;
        bool looping;
        [NonSerialized] double startTime = double.NaN, passEnd = double.NaN;
        [NonSerialized] bool awoken;

        public void Play() => PlayScheduled(AudioSettings.dspTime);
        public void PlayScheduled(double time) { startTime = clip ? time : double.NaN; passEnd = double.NaN; }
        public void Stop() => startTime = double.NaN;

        public bool loop
        {
            get { return looping; }
            set
            {
                if (looping && !value && isPlaying)
                    passEnd = startTime + Math.Ceiling((Host.now - startTime) / clip.length) * clip.length;
                looping = value;
            }
        }

        // Seconds into the clip.
        public float time => isPlaying ? (float)((Host.now - startTime) % clip.length) : 0;

        public bool isPlaying
        {
            get
            {
                if (double.IsNaN(startTime) || !clip || Host.now < startTime) return false;
                return looping || Host.now - startTime < clip.length || Host.now < passEnd;
            }
        }

        internal override void OnActivated()
        {
            if (playOnAwake && !awoken) Play();
            awoken = true;
        }

        internal override void OnDeactivated() => Stop();
    }
}
