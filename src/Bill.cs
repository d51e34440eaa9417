/*
 * Slides a slip 0.4 units up out of its Container, then enables its box collider. Press and
 * release come through PickController events, so a plain click on a slip that is already out keeps
 * it out, while a drag marks it in again.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
    public class Bill : MonoBehaviour
    {
        PickController pc;
        Vector3 pressPosition;
        bool wasOut, isOut;

        void Up()
        {
            // A click counts only when the press and release positions are exactly equal; any
            // pointer movement leaves isOut false.
            if (pressPosition == InputManager.Instance.GetMousePosition)
            {
                if (wasOut)
                {
                    isOut = true;
                }
            }
        }

        /// <summary>
        /// wasOut remembers whether the slip was already out; a drag then leaves isOut false so
        /// Move can slide it again.
        /// </summary>
        void Down()
        {

            wasOut = isOut;
            isOut = false;
            pressPosition = InputManager.Instance.GetMousePosition;
        }

        void Start()
        {
            Help.FillComponent<PickController>(gameObject, ref pc);
            pc.OnMouseDown += Down;
            pc.OnMouseUp += Up;
        }

        IEnumerator SlideOut()
        {

            isOut = true;
            Movement move = new Movement(Vector3.up * 0.4f, gameObject);
            float i = 0;
            while (i < 1f)
            {
                // A step of 0.05 per frame takes about 20 frames before i reaches 1.
                i += 0.05f;
                move.Move(i);
                yield return null;
            }
            GetComponent<BoxCollider2D>().enabled = true;
            enabled = false;
        }

        public void Move()
        {
            Container c = GetComponentInParent<Container>();
            if (!isOut && c != null)
            {
                StartCoroutine(SlideOut());
            }
        }
    }
}
