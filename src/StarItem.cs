/*
 * Flies a star from its position to the menu's stars image over about half a second while
 * shrinking it to zero. It then adds one star, saves, refreshes the count, calls done and destroys
 * itself.
 */
using System.Collections;
using UnityEngine;
using System;

namespace Zalmera
{
    public class StarItem : MonoBehaviour
    {
        public System.Action done;

        IEnumerator GoBar()
        {
            float i = 0;

            Vector3 pos = this.gameObject.transform.position;
            Vector3 target = MenuCanvas.Instance.StarsImage.transform.position;

            while (i < 1f)
            {
                // i rises by 2 × deltaTime; the last step may pass 1, but Vector3.Lerp clamps, so
                // the star ends exactly on target.
                i += Time.deltaTime * 2f;

                this.transform.position = Vector3.Lerp(pos, target, i);
                this.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, i);
                yield return null;
            }

            GameManager.Instance.StarsColected += 1;
            SaveManager.Instance.SaveGame();
            MenuCanvas.Instance.UpdateStarsAmmount();

            if (done != null)
                done();
            
            Destroy(this.gameObject);
        }

        public void StarGo()
        {
            StartCoroutine(GoBar());
        }
    }
}
