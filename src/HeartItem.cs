/*
 * Collectible heart that flies into the gift bar. Each instance adds itself to the static hearts
 * list in Awake, remembers its starting position and deactivates unless showOnStart is set.
 * ShowHeart activates it on the freeze layer and scales it in over a quarter second. StarGo flies
 * it to the gift bar's button, then adds one collected heart and saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Zalmera
{
    public class HeartItem : MonoBehaviour
    {
        public static List<HeartItem> hearts = new List<HeartItem>(); // lista wszystkich
        public bool Active
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public bool showOnStart = false;
        Vector3 StartPos;

        public void ShowHeart()
        {
            gameObject.SetActive(true);
            PickController pick = gameObject.GetComponent<PickController>();
            pick.onFreezeLayer = true;
            pick.SetSpritesSortingOrders();
            StartCoroutine(Show());
        }

        void Awake()
        {
            hearts.Add(this);
            StartPos = transform.position;
            if (!showOnStart)
                gameObject.SetActive(false);
        }

        IEnumerator GoBar()
        {

            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "Get Heart");
            Giftbar.Instance.Show();

            float t = 0;
            transform.localScale = Vector3.one;
            Vector3 pos = gameObject.transform.position;
            // Sorting order 9999 on S_PICK keeps the heart in front of lower orders on that layer
            // during the flight.
            GetComponent<PickController>().SetSortingOrderTo(9999, "S_PICK");
            Button btn = Giftbar.Instance.GetComponentInChildren<Button>();
            gameObject.SetActive(true);
            while (t < 1.0f)
            {
                t += Time.deltaTime;
                transform.position = Vector3.Lerp(pos, btn.transform.position, t);
                transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, t);
                yield return null;
            }

            GameManager.Instance.HeartsCollected++;
            SaveManager.Instance.SaveGame();
            MenuCanvas.Instance.UpdateStarsAmmount();
            // Returning to the start position at full scale and deactivating lets the same heart
            // be shown again with ShowHeart.
            transform.position = StartPos;
            transform.localScale = Vector3.one;
            gameObject.SetActive(false);
        }
        IEnumerator Show()
        {
            transform.localScale = Vector3.zero;
            float t = 0;
            while (t < 1.0f)
            {
                t += Time.deltaTime * 4;
                transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, t);
                yield return null;
            }
        }

        public void StarGo()
        {
            // With exactly seven hearts collected nothing happens; any other count starts the
            // flight.
            if (GameManager.Instance.HeartsCollected == 7)
                return;
            StartCoroutine(GoBar());
        }

        public void HideHeart()
        {
            gameObject.SetActive(false);
        }


    }
}
