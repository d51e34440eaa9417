/*
 * Keeps the sprites under this object drawn on the same sorting layer and order as the
 * PickController's first sprite. Mouse-down, mouse-up and RefreshOrder gather the descendant
 * renderers again before copying. Drags reuse that list and copy only for characters. DoNotUpdate
 * turns off every copy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
    public class UpdateChildsLayers : MonoBehaviour
    {
        PickController pc;
        /// <summary>
        /// Filled only by the handlers and RefreshOrder, so UpdateSortingOrder needs one of them to
        /// run first.
        /// </summary>
        List<SpriteRenderer> srChilds;

        public bool DoNotUpdate { get; set; }

        // Use this for initialization
        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;
        }

        void UpdateSortingOrder()
        {
            if(DoNotUpdate)return;

            foreach (var sr in srChilds)
            {
                sr.sortingLayerName = pc.SpritesObj[0].sortingLayerName;
                sr.sortingOrder = pc.SpritesObj[0].sortingOrder;
            }
        }

        void HandleMouseDown()
        {
            // The search covers descendants only, never this object's own renderer.
            srChilds = Utilities.GetChildsComponents<SpriteRenderer>(transform);
            UpdateSortingOrder();
        }

        void HandleMouseDrag()
        {
            if (pc.IsCharacter)
            {
                UpdateSortingOrder();
            }
        }

        void HandleMouseUp()
        {
            srChilds = Utilities.GetChildsComponents<SpriteRenderer>(transform);
            UpdateSortingOrder();
        }

        public void RefreshOrder()
        {
            srChilds = Utilities.GetChildsComponents<SpriteRenderer>(transform);
            UpdateSortingOrder();
        }
    }
}
