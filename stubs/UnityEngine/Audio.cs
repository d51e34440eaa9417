// Stand-in for Unity's audio: nothing is heard. AudioSource.Play prints "♪ <clip name>"; the
// source is playing for the clip's length unless it loops.
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public static AudioClip Create(string name, int samples, int channels, int frequency, bool stream) => new AudioClip(name, (float)samples / frequency);
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float dopplerLevel = 1;
        public float maxDistance = 500;
        public float minDistance = 1;
        public AudioRolloffMode rolloffMode;
        [NonSerialized] float startedAt = -1;
        [NonSerialized] bool playing, paused;

        /// <summary>
        /// In this stub, pitch does not change how long a source plays, unlike Unity, where pitch
        /// changes playback speed.
        /// </summary>
        public bool isPlaying => playing && !paused && gameObject.activeInHierarchy && (loop || clip == null || Time.time - startedAt < clip.length);
        /// <summary>
        /// Here the time keeps running while paused, unlike Unity, where time holds during a pause.
        /// </summary>
        public float time => playing ? Time.time - startedAt : 0;

        public void Play()
        {
            if (clip == null) return;
            playing = true; paused = false; startedAt = Time.time;
            Debug.Log("♪ " + clip.name);
        }
        public void PlayOneShot(AudioClip c, float volumeScale = 1) { if (c != null) Debug.Log("♪ " + c.name); }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }
}
