/*
 * Collecting a heart disables its collider, adds to and saves the heart count, plays a sound,
 * lifts its sprite onto the UI sorting layer, plays a scale animation and opens the hearts menu,
 * then raises the move-heart event half a second later. AnimGoToSlot then glides the heart to a
 * slot, shows that slot's Image, asks for a hearts-bar check and deactivates the heart.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
    public class Heart : MonoBehaviour
    {
        private void CompleteAnim()
        {
            EventsManager.Instance.TriggerMoveHeart(gameObject);
        }

        public void Collect()
        {
            // When the bar is full the heart keeps its collider and can be collected later.
            if (GameManager.Instance.HeartsBarIsFull)
            {
                return;
            }

            GetComponent<BoxCollider2D>().enabled = false;

            GameManager.Instance.HeartsCollected++;
            SaveManager.Instance.SaveGame();

            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "Get Heart");

            var spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            spriteRenderer.sortingLayerName = "UI";
            spriteRenderer.sortingOrder = 10;

            GetComponent<Animator>().Play("scale");

            EventsManager.Instance.TriggerShowHeartsMenu();

            this.Invoke("CompleteAnim", 0.5f);
        }

        public void AnimGoToSlot(Transform target)
        {
            StartCoroutine(YAnim(target));
        }

        IEnumerator YAnim(Transform target)
        {
            float counter = 0;

            Vector3 from = transform.position;
            while (counter < 1)
            {
                // Adding 0.05 each frame reaches 1 after 20 frames, so the move takes a fixed
                // frame count, not a fixed time.
                counter += 0.05f;

                transform.position = Vector3.Lerp(from, target.transform.position, counter);
                yield return null;
            }

            target.GetComponent<UnityEngine.UI.Image>().enabled = true;

            EventsManager.Instance.TriggerCheckHeartBar();
            gameObject.SetActive(false);
        }

    }
}
