/*
 * Adds its own AudioSource in Awake and drives it: the properties read and write the source, Play
 * starts it either at once or after Delay seconds, and FadeTo ramps its volume between two values.
 * Before sounding, Play and FadeTo each set spatial blend, rolloff and maximum distance from
 * MakeIt3D, so that flag must be set first. Every property goes through the source field, so
 * nothing here works before Awake has run. A delay is used up by the delayed play, which resets it
 * to zero.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
    public class AudioController : MonoBehaviour
    {
        public AudioClip SoundClip
        {
            get { return audio.clip; }
            set { audio.clip = value; }
        }
        public bool Mute
        {
            get { return audio.mute; }
            set { audio.mute = value; }
        }
        public float Volume
        {
            get { return audio.volume; }
            set { audio.volume = value; to = value; }
        }
        public bool Loop
        {
            get { return audio.loop; }
            set { audio.loop = value; }
        }
        public bool IsPlaying
        {
            get { return audio.isPlaying; }
        }
        public bool Reuse
        {
            get { return _reuse; }
            set { _reuse = value; }
        }
        public float Delay
        {
            get { return _delay; }
            set { _delay = value; }
        }
        public bool MakeIt3D
        {
            get { return _makeIt3D; }
            set { _makeIt3D = value; }
        }
        float from;
        float to;
        bool _reuse;
        AudioSource audio;
        float _delay;
        bool _makeIt3D;

        void Awake()
        {
            // playOnAwake is turned off so the new source stays silent until Play or a fade starts
            // it.
            gameObject.AddComponent<AudioSource>().playOnAwake = false;
            audio = this.GetComponent<AudioSource>();
        }
        public void Play()
        {
            // A doppler level of 0 keeps the pitch steady when the object moves.
            audio.dopplerLevel = 0;

            if (_makeIt3D)
            {
                audio.spatialBlend = 1f;
                audio.rolloffMode = AudioRolloffMode.Linear;
                audio.maxDistance = 50;

                // Moving the object to the main camera's depth leaves only x and y distance to the
                // camera to count toward the 50-unit linear rolloff.
                transform.position = new Vector3(transform.position.x, transform.position.y, Camera.main.transform.position.z);
            }
            else
            {
                audio.spatialBlend = 0f;
                audio.rolloffMode = AudioRolloffMode.Logarithmic;
                audio.maxDistance = 1;
            }

            // With a positive delay, YPlay waits and then plays; with zero or a negative delay the
            // clip starts now.
            if (_delay > 0)
                StartCoroutine(YPlay());
            else
                audio.Play();
        }
        public void Stop()
        {
            audio.Stop();
        }
        public void FadeTo(float from, float to)
        {
            // Unlike Play, the 2D branch here sets a doppler level of 1.
            if (_makeIt3D)
            {
                audio.spatialBlend = 1f;
                audio.rolloffMode = AudioRolloffMode.Linear;
                audio.maxDistance = 50;
                audio.dopplerLevel = 0;
            }
            else
            {
                audio.spatialBlend = 0f;
                audio.rolloffMode = AudioRolloffMode.Logarithmic;
                audio.maxDistance = 1;
                audio.dopplerLevel = 1;
            }

            StartCoroutine(YFade(from, to));
        }


        /// <summary>
        /// The fade advances a fixed 0.05 per frame, so it takes about 20 frames whatever the frame
        /// rate; Mathf.Lerp clamps, so the last step lands on the target volume.
        /// </summary>
        IEnumerator YFade(float from, float to)
        {
            float counter = 0.0f;

            // Volume jumps to the start value first, and a stopped source is started so the fade
            // can be heard.
            audio.volume = from;
            if (!audio.isPlaying)
                audio.Play();

            while (counter < 1.0f)
            {
                counter += 0.05f;
                audio.volume = Mathf.Lerp(from, to, counter);
                yield return null;
            }

            yield return null;
        }
        IEnumerator YPlay()
        {
            // _delay is read when the wait begins and is zeroed after playing, so the next Play
            // starts immediately unless a new delay is set.
            yield return new WaitForSeconds(_delay);
            audio.Play();
            _delay = 0;
        }
    }
}
