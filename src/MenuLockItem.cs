/*
 * Keeps a locked or unlocked state for each item GameObject in PlayerPrefs under the object's
 * name, 0 meaning locked and 1 unlocked, and prices unlocks in one of three currencies held on
 * GameManager. In Awake each item joins a static list, writes its Inspector state to PlayerPrefs
 * if no entry exists yet, and then reads the stored state back. Both SetLockState forms save the
 * new state, call the item's onStateChanged, and raise EventsManager's lock event. The static
 * helpers read and spend balances.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class MenuLockItem : MonoBehaviour
    {
        public enum CurrencyType : byte
        {
            Stars = 0,
            Hearts,
            Iap
        }

        public CurrencyType currency = CurrencyType.Stars;
        public bool IsLocked = false;
        public int Price = 0;
        public System.Action<bool> onStateChanged;
        bool Default = false;

        /// <summary>
        /// Every item that has woken, kept for a reset and for lookup by name; a destroyed item
        /// leaves it.
        /// </summary>
        public static List<MenuLockItem> lockedItems = new List<MenuLockItem>();
        /// <summary>
        /// Succeeds when the balance is at least the amount. When Substract is set, it also deducts
        /// and saves, so a price of 0 always succeeds and changes nothing. A type outside the three
        /// cases returns false.
        /// </summary>
        public static bool CheckIfCurrencyIsEnough(CurrencyType type, int Ammount, bool Substract)
        {
            switch (type)
            {
                case CurrencyType.Hearts:
                    if (GameManager.Instance.HeartsCollected >= Ammount)
                    {
                        if (Substract)
                        {
                            GameManager.Instance.HeartsCollected -= Ammount;
                            SaveManager.Instance.SaveGame();
                        }
                        return true;
                    }
                    return false;

                case CurrencyType.Iap:
                    if (GameManager.Instance.IAPCollected >= Ammount)
                    {
                        if (Substract)
                        {
                            GameManager.Instance.IAPCollected -= Ammount;
                            SaveManager.Instance.SaveGame();
                        }
                        return true;
                    }
                    return false;

                case CurrencyType.Stars:
                    if (GameManager.Instance.StarsColected >= Ammount)
                    {
                        if (Substract)
                        {
                            GameManager.Instance.StarsColected -= Ammount;
                            SaveManager.Instance.SaveGame();
                        }
                        return true;
                    }
                    return false;
            }

            return false;
        }

        public static int GetCurrency(CurrencyType type)
        {
            switch (type)
            {
                case CurrencyType.Hearts:
                    return GameManager.Instance.HeartsCollected;

                case CurrencyType.Iap:
                    return GameManager.Instance.IAPCollected;

                case CurrencyType.Stars:
                    return GameManager.Instance.StarsColected;

            }

            // An unlisted type reads as a zero balance.
            return 0;
        }
        public void UpdateStatus()
        {
            // With no stored entry IsLocked keeps its value, and any stored value other than 0
            // counts as unlocked.
            if (PlayerPrefs.HasKey(this.gameObject.name))
            {
                int s = PlayerPrefs.GetInt(this.gameObject.name);
                if (s == 0)
                {
                    IsLocked = true;
                }
                else
                {
                    IsLocked = false;
                }
            }
        }

        public static void ResetToDefault()
        {
            // Each item goes back to its Inspector state, and its entry is rewritten and saved one
            // item at a time.
            foreach(MenuLockItem item in lockedItems)
            {
                item.IsLocked = item.Default;

                if (item.IsLocked)
                {
                    PlayerPrefs.SetInt(item.gameObject.name, 0);
                }
                else
                {
                    PlayerPrefs.SetInt(item.gameObject.name, 1);
                }

                PlayerPrefs.Save();
            }
        }

        void Awake()
        {
            lockedItems.Add(this);
            // Default is taken before UpdateStatus, so it holds the Inspector value and not the
            // saved one.
            Default = IsLocked;

            // The first run seeds the entry, and later runs keep what was saved.
            if (!PlayerPrefs.HasKey(this.gameObject.name))
            {
                if (IsLocked)
                {
                    PlayerPrefs.SetInt(this.gameObject.name, 0);
                }
                else
                {
                    PlayerPrefs.SetInt(this.gameObject.name, 1);
                }

                PlayerPrefs.Save();
            }

            this.UpdateStatus();
        }

        void Start()
        {
            // Registration with GameManager waits until Start so GameManager.Instance is
            // available.
            GameManager.Instance.AddLockedItem(this);
        }

        void OnDestroy()
        {
            lockedItems.Remove(this);
        }

        public void SetLockState(bool LockItem)
        {
            this.IsLocked = LockItem;

            if (IsLocked)
            {
                PlayerPrefs.SetInt(this.gameObject.name, 0);
            }
            else
            {
                PlayerPrefs.SetInt(this.gameObject.name, 1);
            }

            PlayerPrefs.Save();

            if (onStateChanged != null)
                onStateChanged(LockItem);

            EventsManager.Instance.TriggerOnItemLockStateChanged(this.gameObject);
        }

        /// <summary>
        /// Matches by name and updates only the first item found. The event carries the object
        /// passed in, which MenuLayoutItem compares by reference with its world object.
        /// </summary>
        public static void SetLockState(GameObject obj, bool LockItem)
        {
            foreach(MenuLockItem t in lockedItems)
            {
                if(t.name == obj.name)
                {
                    t.IsLocked = LockItem;

                    if (t.IsLocked)
                    {
                        PlayerPrefs.SetInt(t.gameObject.name, 0);
                    }
                    else
                    {
                        PlayerPrefs.SetInt(t.gameObject.name, 1);
                    }

                    PlayerPrefs.Save();

                    if (t.onStateChanged != null)
                        t.onStateChanged(LockItem);

                    EventsManager.Instance.TriggerOnItemLockStateChanged(obj);
                    break;
                }
            }
        }
        /// <summary>
        /// MenuLayoutItem passes this to the in-app purchase path.
        /// </summary>
        public float SecondaryPrice = 1.9f;
    }
}
