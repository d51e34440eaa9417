/*
 * Detaches a hat from the carousel circle that stores it once the hat is picked up.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
    public class HatController : MonoBehaviour
    {
        public List<ClothesShow> clothesShow;
        PickController pc;
        // Use this for initialization
        void Start()
        {
            pc = GetComponent<PickController>();
            
            pc.OnMouseDown += HandleMouseDown;

            // The list is rebuilt from ClothesUnlock, overriding any Inspector values, so
            // ClothesUnlock.Instance must already be set by its Awake.
            clothesShow = new List<ClothesShow>();
            clothesShow.Add(ClothesUnlock.Instance.boys);
            clothesShow.Add(ClothesUnlock.Instance.girls);
          
        }

        /// <summary>
        /// Clears HatPlace in the first carousel whose current circle points at this hat, so
        /// LoadCurrent no longer hangs it there.
        /// </summary>
        void HandleMouseDown()
        {
            
            foreach (var c in clothesShow)
            {
                if (c.Clothes[c.Current].HatPlace != null && 
                    c.Clothes[c.Current].HatPlace.
                        GetComponent<HatController>() == this)
                    {
                        c.Clothes[c.Current].HatPlace = null;
                        break;
                    }

                
            }
        }
    }

}
