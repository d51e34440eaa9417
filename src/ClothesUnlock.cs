/*
 * Singleton that sends unlock requests from the boys' and girls' ClothesShow carousels to the
 * parental control screen.
 */
using UnityEngine;

namespace Zalmera
{
    public class ClothesUnlock : MonoBehaviour
    {
        public static ClothesUnlock Instance;

        public ClothesShow boys;
        public ClothesShow girls;

        // Use this for initialization
        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            boys.WantToUnlock += WantToUnlock;
            girls.WantToUnlock += WantToUnlock;
        }

        /// <summary>
        /// Logs the item's name and opens parental control; the item is not unlocked here.
        /// </summary>
        void WantToUnlock(MenuLockItem itm)
        {
            Debug.Log("User want to unlock:" + itm.name);
            ParentalControl.Instance.ShowParentalControl();
        }
    }
}
