/*
 * Saves GameManager's counters, day fields and unlocked item IDs as one serialized Save object
 * under a single PlayerPrefs string. SaveGame builds a fresh slot on every call, so only the
 * values it sets are stored. LoadGame copies them back, falling back to 0 or an empty string for a
 * missing key. Start writes a first save when none exists and loads it otherwise, which needs
 * GameManager.Instance ready by then. Currency changes elsewhere call SaveGame straight away.
 */
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Good for saving "simple" data. E.g. settings.
    /// </summary>
    public class SaveManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it points to the last SaveManager that woke.
        /// </summary>
        public static SaveManager Instance;
        private Save LocalSaveSlot;
        private string KEY_SAVE = "SAVE";

        #region Keys
        /// <summary>
        /// Members are stored by name through ToString, so renaming one orphans its saved value,
        /// while reordering them changes nothing.
        /// </summary>
        public enum SaveKeys : int
        {
            KEY_HEARTS,
            KEY_UNLOCKED_ITEMS,
            KEY_STARS,
            KEY_IAP,
            KEY_DAY,
            KEY_LASTDAY,
            KEY_LASTRECV,
        }
        #endregion

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            if (!PlayerPrefs.HasKey(KEY_SAVE))
            {
                // On first run, the current GameManager values become the save.
                this.SaveGame();
            }
            else
            {
                this.LoadGame();
            }
        }

        /// <summary>
        /// Here add whatever we need to save
        /// </summary>
        public void SaveGame()
        {
            // A new slot replaces the old one, so a value not set below is dropped at the next
            // save.
            LocalSaveSlot = new Save();
            {
                Set(LocalSaveSlot, SaveKeys.KEY_HEARTS, GameManager.Instance.HeartsCollected);
                // The ID list goes through the string dictionary as one converted string.
                Set(LocalSaveSlot, SaveKeys.KEY_UNLOCKED_ITEMS, Utilities.ConvertIntListToString(GameManager.Instance.UnlockedItemsID));
                Set(LocalSaveSlot, SaveKeys.KEY_STARS, GameManager.Instance.StarsColected);
                Set(LocalSaveSlot, SaveKeys.KEY_IAP, GameManager.Instance.IAPCollected);
                Set(LocalSaveSlot, SaveKeys.KEY_DAY, GameManager.Instance.CurrentDay);
                Set(LocalSaveSlot, SaveKeys.KEY_LASTDAY, GameManager.Instance.LastDay);
                Set(LocalSaveSlot, SaveKeys.KEY_LASTRECV, GameManager.Instance.LastRecivied);
            }
            string data = Utilities.SerializeObject(LocalSaveSlot);
            PlayerPrefs.SetString(KEY_SAVE, data);
        }

        public void LoadGame()
        {
            Save save = Utilities.DeserializeObject<Save>(PlayerPrefs.GetString(KEY_SAVE));
            {
                GameManager.Instance.HeartsCollected = GetInt(save, SaveKeys.KEY_HEARTS, 0);
                GameManager.Instance.StarsColected = GetInt(save, SaveKeys.KEY_STARS, 0);
                GameManager.Instance.IAPCollected = GetInt(save, SaveKeys.KEY_IAP, 0);
                GameManager.Instance.CurrentDay = GetInt(save, SaveKeys.KEY_DAY, 0);
                GameManager.Instance.LastDay = GetInt(save, SaveKeys.KEY_LASTDAY, 0);
                GameManager.Instance.LastRecivied = GetInt(save, SaveKeys.KEY_LASTRECV, 0);

                // A missing ID list becomes whatever the converter makes of an empty string.
                GameManager.Instance.UnlockedItemsID = Utilities.ConvertStringToIntList(GetString(save, SaveKeys.KEY_UNLOCKED_ITEMS, string.Empty));
            }
        }

        /// <summary>
        /// Only the stored string is removed; GameManager's values stay, and the next Start writes
        /// a new save from them.
        /// </summary>
        public void DeleteSave()
        {
            PlayerPrefs.DeleteKey(KEY_SAVE);
        }

        #region Set and Get
        /// <summary>
        /// The boxed value's runtime type picks the dictionary, and an existing key is overwritten.
        /// Types other than string, int, float and bool are ignored.
        /// </summary>
        private void Set(Save slot, SaveKeys key, object val)
        {
            if (val is string)
            {
                if (!slot.stringDictionary.ContainsKey(key.ToString()))
                {
                    slot.stringDictionary.Add(key.ToString(), (string)val);
                }
                else
                {
                    slot.stringDictionary[key.ToString()] = (string)val;
                }
            }
            else if (val is int)
            {
                if (!slot.intDictionary.ContainsKey(key.ToString()))
                {
                    slot.intDictionary.Add(key.ToString(), (int)val);
                }
                else
                {
                    slot.intDictionary[key.ToString()] = (int)val;
                }
            }
            else if (val is float)
            {
                if (!slot.floatDictionary.ContainsKey(key.ToString()))
                {
                    slot.floatDictionary.Add(key.ToString(), (float)val);
                }
                else
                {
                    slot.floatDictionary[key.ToString()] = (float)val;
                }
            }
            else if (val is bool)
            {
                if (!slot.boolDictionary.ContainsKey(key.ToString()))
                {
                    slot.boolDictionary.Add(key.ToString(), (bool)val);
                }
                else
                {
                    slot.boolDictionary[key.ToString()] = (bool)val;
                }
            }
        }

        private bool GetBool(Save slot, SaveKeys key, bool defaultVal)
        {
            if (slot.boolDictionary.ContainsKey(key.ToString()))
            {
                return slot.boolDictionary[key.ToString()];
            }
            return defaultVal;
        }

        /// <summary>
        /// Each getter looks up the key's name and returns the given default when the key is
        /// absent.
        /// </summary>
        private int GetInt(Save slot, SaveKeys key, int defaultVal)
        {
            if (slot.intDictionary.ContainsKey(key.ToString()))
            {
                return slot.intDictionary[key.ToString()];
            }
            return defaultVal;
        }

        private float GetFloat(Save slot, SaveKeys key, float defaultVal)
        {
            if (slot.floatDictionary.ContainsKey(key.ToString()))
            {
                return slot.floatDictionary[key.ToString()];
            }
            return defaultVal;
        }

        private string GetString(Save slot, SaveKeys key, string defaultVal)
        {
            if (slot.stringDictionary.ContainsKey(key.ToString()))
            {
                return slot.stringDictionary[key.ToString()];
            }
            return defaultVal;
        }
        #endregion

    }
}
