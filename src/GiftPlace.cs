/*
 * Each place adds itself to the static Places list and hides itself in Awake. Bring reveals the
 * place with its sprites hidden and slides obj to it over about one second. It then calls Unlocked
 * with o and destroys obj. Only when o matches ob do the recorded sprites show again, at unit
 * scale.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Zalmera
{


    public class GiftPlace : MonoBehaviour
    {
        public static List<GiftPlace> Places = new List<GiftPlace>();
        public GameObject ob;
        public System.Action done;
        List<SpriteRenderer> activeSprites = new List<SpriteRenderer>();
        System.Collections.IEnumerator BringAnim(GameObject obj, GameObject o)
        {
            Vector3 start = obj.transform.position;
            float i = 0;
            while (i < 1f)
            {
                i += Time.deltaTime;
                obj.transform.position = Vector3.Lerp(start, transform.position, i);
                yield return null;
            }
            Unlocked(o);
            Destroy(obj);
        }
        public void Bring(GameObject obj, GameObject o)
        {

            gameObject.SetActive(true);
            // Only sprites that were enabled are recorded, so Unlocked re-enables exactly those
            // and leaves disabled ones off.
            foreach (var ren in GetComponentsInChildren<SpriteRenderer>())
            {
                if (ren.enabled)
                {
                    activeSprites.Add(ren);
                    ren.enabled = false;
                }
            }
            StartCoroutine(BringAnim(obj, o));
        }
        public void Unlocked(GameObject obj)
        {
            if (ob == obj)
            {

                transform.localScale = Vector3.one;
                foreach (var ren in activeSprites)
                {
                    ren.enabled = true;
                }
                gameObject.SetActive(true);
            }
        }
        void Awake()
        {
            Places.Add(this);
            gameObject.SetActive(false);
            activeSprites = new List<SpriteRenderer>();
        }
    }
}
