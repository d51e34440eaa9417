/*
 * Shows one star icon for each point of an item's price and lights as many as the player holds in
 * that item's currency. Once the balance covers the price, it swaps in the unlocked sprite,
 * enlarges it and shows the effect. SetLock rebuilds the icons, and StarsChanged refreshes them
 * whenever MenuCanvas raises its change event.
 */
using System.Collections.Generic;
using UnityEngine;
using Zalmera;
using UnityEngine.UI;

namespace Zalmera
{
    public class StarsBar : MonoBehaviour
    {
        List<GameObject> stars;

        public GameObject Effect;
        public Image LockRenderer;
        public Sprite Locked;
        public Sprite Unlocked;

        MenuLockItem itm;
        public GameObject StarObject;

        bool Once = false;
        public void SetLock(MenuLockItem item)
        {
            // Children are gathered first and destroyed afterwards; Destroy takes effect at frame
            // end, so the old icons sit beside the new ones until then.
            List<Transform> children = new List<Transform>();
            for(int i = 0;i<this.transform.childCount;i++)
            {
                children.Add(this.transform.GetChild(i));
            }

            for(int i = 0;i<children.Count;i++)
            {
                Destroy(children[i].gameObject);
            }

            stars = new List<GameObject>();
            itm = item;
            for (int i = 0;i<itm.Price;i++)
            {
                GameObject star = Instantiate(StarObject);

                star.transform.SetParent(this.transform);
                star.transform.localScale = Vector3.one;
                stars.Add(star);
            }
        }
        public void StarsChanged()
        {
            // Unity's overloaded equality makes a destroyed bar compare equal to null; it then
            // unsubscribes itself.
            if (this == null || this.gameObject == null)
            {
                MenuCanvas.Instance.StarsAmmountChanged -= StarsChanged;
                return;
            }

            if(itm == null)
            {
                return;
            }

            int filled = MenuLockItem.GetCurrency(itm.currency);

            for(int n = 0; n < stars.Count; n++)
            {
                // Child 0 of each star icon is its lit overlay, and all are cleared before the
                // current count is lit.
                stars[n].transform.GetChild(0).gameObject.SetActive(false);
            }

            // The lit count is capped at the price: with a price of 5, a balance of 8 lights all 5
            // and unlocks, while a balance of 3 lights 3 and stays locked.
            if (filled >= itm.Price)
            {
                Effect.SetActive(true);
                filled = itm.Price;

                LockRenderer.sprite = Unlocked;
                LockRenderer.rectTransform.localScale = Vector3.one * 1.4f;
            }
            else
            {
                Effect.SetActive(false);
                LockRenderer.sprite = Locked;
                LockRenderer.rectTransform.localScale = Vector3.one;
            }

            for(int n = 0; n < filled; n++)
            {
                stars[n].transform.GetChild(0).gameObject.SetActive(true);
            }
        }

        void Start()
        {
            MenuCanvas.Instance.StarsAmmountChanged += StarsChanged;
        }
    }
}
