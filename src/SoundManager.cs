/*
 * Creates AudioController objects by clip name and starts them. It keeps a list of the controllers
 * it made, so an idle one with the same clip can play again instead of a new one being made, and a
 * start time kept per clip throttles repeats. Play calls Init only when no reusable controller is
 * found.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
    /// <summary>
    /// Makes and plays AudioControllers by clip name. Effects started through Play reuse an idle
    /// controller of the same clip, and cliplimit keeps a clip from starting again too soon.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance;

        public enum SoundType { Effect, Music }

        List<AudioController> played = new List<AudioController>();
        Dictionary<string, float> lastStarted = new Dictionary<string, float>();

        void Awake()
        {
            Instance = this;
        }

        public AudioController Init(SoundType type, string clipName, float volume = 1, bool loop = false, Transform parent = null, bool makeIt3D = false)
        {
            GameObject go = new GameObject(type + " " + clipName);
            go.transform.SetParent(parent != null ? parent : transform, false);
            AudioController controller = go.AddComponent<AudioController>();
            controller.SoundClip = Resources.Load<AudioClip>(clipName);
            controller.Volume = volume;
            controller.Loop = loop;
            controller.MakeIt3D = makeIt3D;
            return controller;
        }

        public AudioController Play(SoundType type, string clipName, float volume = 1, bool loop = false, bool makeIt3D = false, bool reuse = true, float delay = 0, Transform parent = null, float cliplimit = 0)
        {
            float last;
            // A start within cliplimit seconds of the last one is refused with null and does not
            // move the timestamp. With a limit of 0.5 and the last start at 2.0, a call at 2.3
            // gets null and one at 2.6 plays. The time is recorded even when cliplimit is 0.
            if (cliplimit > 0 && lastStarted.TryGetValue(clipName, out last) && Time.time - last < cliplimit)
                return null;
            lastStarted[clipName] = Time.time;

            // This drops controllers destroyed since they were added, which compare equal to null.
            played.RemoveAll(c => c == null);
            AudioController controller = null;
            // Only controllers made with reuse on, idle, and holding the same clip name match. A
            // reused controller keeps its original parent and type, whatever is passed now.
            if (reuse)
                controller = played.Find(c => c.Reuse && !c.IsPlaying && c.SoundClip.name == clipName);

            if (controller == null)
            {
                controller = Init(type, clipName, volume, loop, parent, makeIt3D);
                controller.Reuse = reuse;
                played.Add(controller);
            }
            else
            {
                controller.Volume = volume;
                controller.Loop = loop;
                controller.MakeIt3D = makeIt3D;
            }

            controller.Delay = delay;
            controller.Play();
            return controller;
        }
    }
}
