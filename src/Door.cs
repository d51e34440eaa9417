/*
 * Toggles a door, or a pair of doors, on each click release. Every release flips Open, fires
 * onOpen or onClose, and switches the edge colliders of disableList and otherDoor's collider. When
 * dist is non-zero it also starts a coroutine that slides this door and an optional partner door.
 * The partner's Open is copied from this door once the slide ends, so both doors of a pair hold
 * the same state.
 */
using Zalmera;
using UnityEngine;
using UnityEngine.Events;

namespace Zalmera
{

    public class Door : MonoBehaviour
    {
        public float dist;
        public float Speed = 0.1f;
        PickController pc;
        public BoxCollider2D otherDoor;
        /// <summary>
        /// Starts false, so the first click takes the onClose branch.
        /// </summary>
        bool Open;

        public UnityEvent onOpen;
        public UnityEvent onClose;
        public GameObject[] disableList;
        BoxCollider2D box;
        public bool Down = false;
        public Vector3 vector;
        public bool Direction;
        public Door InteractWithOther;
        /// <summary>
        /// Slides the door over several frames, and left picks the negative direction. With
        /// Direction set, only this door moves, by vector. Otherwise both doors move by dist along
        /// x, or along y when Down is set.
        /// </summary>
        System.Collections.IEnumerator door(bool left)
        {
            if (box != null)
            {
                box.enabled = false;
            }
            float counter = 0f;
            Vector3 from = transform.position;
            Vector3 to = transform.position;
            Vector3 from2 = from;
            Vector3 to2 = to;
            if (InteractWithOther != null)
            {
                from2 = InteractWithOther.transform.position;
                to2 = InteractWithOther.transform.position;
            }
            if (Direction == true)
            {
                if (left == false)
                {
                    to += vector;
                }
                else
                {
                    to -= vector;
                }

            }
            else
            {

                if (Down == false)
                {
                    if (left)
                    {
                        to = transform.position - new Vector3(dist, 0, 0);
                        if (InteractWithOther != null)
                        {
                            to2 = InteractWithOther.transform.position - new Vector3(dist, 0, 0);
                        }
                    }
                    else
                    {
                        to = transform.position + new Vector3(dist, 0, 0);
                        if (InteractWithOther != null)
                        {
                            to2 = InteractWithOther.transform.position + new Vector3(dist, 0, 0);
                        }
                    }
                }
                else
                {
                    if (left)
                    {
                        to = transform.position - new Vector3(0, dist, 0);

                        if (InteractWithOther != null)
                        {
                            to2 = InteractWithOther.transform.position - new Vector3(0, dist, 0);
                        }
                    }
                    else
                    {
                        to = transform.position + new Vector3(0, dist, 0);
                        if (InteractWithOther != null)
                        {
                            to2 = InteractWithOther.transform.position + new Vector3(0, dist, 0);
                        }
                    }

                }
            }
            // counter grows by Speed each frame and Lerp clamps it at 1, so with the default 0.1
            // the slide takes about ten frames.
            while (counter < 1f)
            {
                counter += Speed;
                transform.position = Vector3.Lerp(from, to, counter);
                if (InteractWithOther != null)
                {
                    InteractWithOther.transform.position = Vector3.Lerp(from2, to2, counter);
                }
                yield return null;
            }
            // The door's own collider, turned off at the start, stays off for the whole slide.
            box.enabled = true;
            if (InteractWithOther != null)
            {
                // HandleOnMouseUp flipped Open right after starting this coroutine, so the partner
                // receives the new state.
                InteractWithOther.Open = Open;
            }
        }
        /// <summary>
        /// With Open true the door slides with door(true), enables otherDoor, fires onOpen,
        /// disables the edge colliders and clears Open. With Open false it does the reverse and
        /// sets Open.
        /// </summary>
        void HandleOnMouseUp()
        {
            if (box == null)
            {
                box = gameObject.GetComponent<BoxCollider2D>();
            }
            if (Open)
            {
                if (otherDoor != null)
                {
                    otherDoor.enabled = true;
                }
                if (dist != 0.0f)
                {
                    StartCoroutine(door(true));
                }
                if (onOpen != null)
                {
                    onOpen.Invoke();
                }
                foreach (var dl in disableList)
                {
                    dl.GetComponent<EdgeCollider2D>().enabled = false;
                }
                Open = false;
            }
            else
            {
                if (otherDoor != null)
                {
                    otherDoor.enabled = false;
                }

                if (dist != 0.0f)
                {
                    StartCoroutine(door(false));
                }

                if (onClose != null)
                {
                    onClose.Invoke();
                }
                foreach (var dl in disableList)
                {
                    dl.GetComponent<EdgeCollider2D>().enabled = true;
                }
                Open = true;
            }

        }
        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseUp += HandleOnMouseUp;
            box = gameObject.GetComponent<BoxCollider2D>();
        }
    }
}
