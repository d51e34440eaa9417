/*
 * Popup for buying a locked character, hidden by zero scale. TryToUnlock shows it with the
 * character's texture and a price followed by "$", and remembers the locked object for
 * UnlockLastItem; Close hides it and forgets that object.
 */
#pragma warning disable
using UnityEngine;
using UnityEngine.UI;

namespace Zalmera
{
    public class CharacterUnlocker : MonoBehaviour
    {
        public static CharacterUnlocker Instance;
        GameObject locked;
        public RawImage raw;
        public Text Price;
        void Awake()
        {
            Instance = this;
            transform.localScale = Vector3.zero;
        }

        public void UnlockLastItem()
        {
            if (locked != null)
                MenuLockItem.SetLockState(locked, false);
        }

        public void UnlockAllChars()
        {
            foreach (var item in MenuLockItem.lockedItems)
            {
                if (item.GetComponent<CharController>())
                {
                    if (item.IsLocked)
                        item.SetLockState(false);
                }
            }
        }
        public void Close()
        {
            transform.localScale = Vector3.zero;
            locked = null;
        }
        /// <summary>
        /// Starts the maturity test and hides the popup but keeps the remembered object, so
        /// UnlockLastItem can still unlock it afterwards.
        /// </summary>
        public void BuyThis()
        {

            MaturityTest.Instance.BeginTest();
            transform.localScale = Vector3.zero;
        }


        public void TryToUnlock(GameObject lo, Texture txt, float price)
        {
            transform.localScale = Vector3.one;
            raw.texture = txt;
            locked = lo;
            Price.text = price.ToString() + "$";
        }
    }
}
