/*
 * Turns a dragged gift into the object it hides once the pointer has held still long enough. While
 * the gift is dragged, Dragg adds up the time the pointer stays within 0.1 units and wiggles the
 * gift. Past 1.4 seconds, Swap shows original in its place, and the gift is hidden one frame
 * later. Down resets the timer and Up straightens the gift.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
    public class WrappedGift : MonoBehaviour
    {
        [HideInInspector]
        public GameObject original;

        private PickController pc;
        private float NonMove = 0f;
        private float lastTime = 0f;
        private Vector3 last;
        private float Angle;
        private bool right;
        public AudioClip clip;

        /// <summary>
        /// Finishes the swap one frame later. Hiding the gift any earlier would stop this coroutine
        /// before input is enabled again.
        /// </summary>
        private IEnumerator wait_frame()
        {
            yield return null;
            InputManager.Instance.Disable = false;
            gameObject.SetActive(false);
        }

        public void Swap()
        {
            // Releases the gift from the drag before input is disabled for the swap frame.
            pc.MouseUp();
            InputManager.Instance.Disable = true;
            StartCoroutine(wait_frame());
            original.SetActive(true);
            original.transform.position = transform.position;
            PickController originalPick = original.GetComponent<PickController>();
            originalPick.RigidbodyObj.isKinematic = false;
            originalPick.SetSpritesSortingOrders();
        }

        private void Dragg()
        {
            if (!gameObject.activeInHierarchy) return;

            if (Vector2.Distance(last, InputManager.Instance.GetMousePosition) < 0.1f)
            {
                // Time since the previous drag call is added only while the pointer stays still;
                // any larger move resets it to zero.
                NonMove += Time.time - lastTime;

                Angle = Random.Range(-2f, 2f);
                // Wiggles while held still, but once the z angle leaves the (-9, 9) range the
                // rotation snaps back to identity; eulerAngles reads -9 as 351.
                if (transform.eulerAngles.z < 9 || transform.eulerAngles.z > 351)
                    transform.Rotate(0f, 0f, Angle);
                else
                    transform.localRotation = Quaternion.identity;
            }
            else
            {
                NonMove = 0f;
            }

            // After more than 1.4 seconds held still, the gift is unwrapped.
            if (NonMove > 1.4f)
            {
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, "unwrap_gift");
                Swap();
                transform.localRotation = Quaternion.identity;
            }

            lastTime = Time.time;
            last = InputManager.Instance.GetMousePosition;
        }

        private void Down()
        {
            NonMove = 0f;
            last = InputManager.Instance.GetMousePosition;
            lastTime = Time.time;
        }

        private void Up()
        {
            transform.localRotation = Quaternion.identity;
        }

        private void Awake()
        {
            Help.FillComponent(gameObject, ref pc);

            pc.OnMouseDrag += Dragg;
            pc.OnMouseDown += Down;
            pc.OnMouseUp += Up;
        }
    }
}
