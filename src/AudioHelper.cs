/*
 * Plays one clip through an AudioController that Start obtains from SoundManager.Instance.Init,
 * built from the clip name, sound type, volume and loop setting. In Start, the PlayOn flags decide
 * which PickController and Container events on the same GameObject start the sound. The public
 * Play method runs a coroutine that waits the clip's length and then invokes onCompleted. The
 * stoped flag is shared by every path and keeps a new play from starting while the coroutine's
 * wait is running.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

namespace Zalmera
{

    public class AudioHelper : MonoBehaviour
    {

        #region Inpsector

        public AudioClip clip;
        public SoundManager.SoundType type;
        public bool loop;
        public bool Wait;
        public UnityEvent onCompleted;
        [HideInInspector]
        public AudioController controller;

        public float volume=1;
        #endregion
        private PickController pc;
        private Container container;

        public bool PlayOnDrop=false;
        public bool PlayOnMouseUp = false;
        public bool PlayOnMouseDown = false;
        public bool PlayOnMouseDrag=false;
        public bool PlayOnRecieve=false;
        public bool PlayOnRemove=false;


        /// <summary>
        /// True means idle; Play clears it for the duration of the clip, and every play path is
        /// ignored while it is false.
        /// </summary>
        public bool stoped=true;
        /// <summary>
        /// Sets the flag back to idle without stopping the coroutine, so when that coroutine ends
        /// it skips onCompleted, and Play can start again before then.
        /// </summary>
        public void Activate()
        {
            Debug.Log(stoped);
            stoped = true;
        }
        /// <summary>
        /// Event handlers call controller.Play directly rather than the coroutine, so they leave
        /// stoped unchanged and never fire onCompleted.
        /// </summary>
        void OnDrop(Collision2D collision)
        {
            if (!gameObject.activeInHierarchy) return;
            if (stoped)
            {
               
                controller.Play();
            }
            
        }
        void MouseUp()
        {
            if (!gameObject.activeInHierarchy) return;
            if (stoped)
            {
               
                controller.Play();
            }
        }
        void MouseDown()
        {
            if (!gameObject.activeInHierarchy) return;
            if (stoped)

            {
                
                controller.Play();
            }
        }
        void Drag()
        {
            if (!gameObject.activeInHierarchy) return;
            if (stoped)
            {
                controller.Play();
            }
        }

        void Add(PickController pc)
        {
            if (!gameObject.activeInHierarchy) return;
            if (stoped)
            {
            
                controller.Play ();
            }
        }
        void Remove(PickController pc)
        {
            if (!gameObject.activeInHierarchy) return;
            if (stoped)
            {
                
                controller.Play();
            }
        }

        /// <summary>
        /// The flags are read only here, so changing them after Start does not add or remove
        /// subscriptions; a missing component just skips its events.
        /// </summary>
        void Start()
        {
            pc = gameObject.GetComponent<PickController>();
            if (pc != null)
            {
                if (PlayOnDrop)
                    pc.OnHitGround += OnDrop;
                if (PlayOnMouseDown)
                    pc.OnMouseDown += MouseDown;
                if (PlayOnMouseUp)
                    pc.OnMouseUp += MouseUp;
                if (PlayOnMouseDrag)
                    pc.OnMouseDrag += Drag;

            }

            container = gameObject.GetComponent<Container>();
            if (container != null)
            {

                if (PlayOnRecieve)
                    container.OnReceivedObject += Add;
                if (PlayOnRemove)
                    container.OnRemovedObject += Remove;
            }
          // Needs clip assigned, since its name is read; handlers and Play rely on controller
          // being set here first.
          controller =  SoundManager.Instance.Init(type, clip.name, volume, loop);

        }
        /// <summary>
        /// Rebuilds the controller from the current fields, for example after volume or loop has
        /// changed.
        /// </summary>
        public void Refresh()
        {
            
           controller = SoundManager.Instance.Init(type, clip.name, volume, loop);
        }
        IEnumerator play()
        {
            controller.Play();
            yield return new WaitForSeconds(clip.length);
            // A Stop call during the wait ends this coroutine, which skips onCompleted.
            if(!stoped)
            if (onCompleted != null)
            {
                
                onCompleted.Invoke();

            }
            stoped = true;
        }

        public void Play()
        {
            if (!gameObject.activeInHierarchy) return;
            if (stoped)
            {
                
                // StartCoroutine runs play up to its first yield at once, so controller.Play
                // happens before stoped is cleared on the next line.
                StartCoroutine(play());
                stoped = false;
            }
        }
        public void Stop()
        {
            // The running play's wait ends too, so it cannot complete a later Play early.
            StopAllCoroutines();
            stoped = true;
            controller.Stop();
            
        }
    }
}
