// Stand-in for the Unity engine: audio clips and sources. Nothing is heard; a source plays on
// the host's clock for its clip's length, or until stopped when it loops.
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
        public bool loop;
        [NonSerialized] double startTime = double.NaN;

        public void Play() => PlayScheduled(AudioSettings.dspTime);
        public void PlayScheduled(double time) => startTime = clip ? time : double.NaN;
        public void Stop() => startTime = double.NaN;

        // Seconds into the clip.
        public float time
        {
            get
            {
                if (!isPlaying) return 0;
                double played = Host.now - startTime;
                return (float)(loop ? played % clip.length : played);
            }
        }

        public bool isPlaying
        {
            get
            {
                if (double.IsNaN(startTime) || !clip || Host.now < startTime) return false;
                return loop || Host.now - startTime < clip.length;
            }
        }

        internal override void OnDeactivated() => Stop();
    }
}
