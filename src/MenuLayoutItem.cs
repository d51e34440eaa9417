/*
 * Handles one entry of a menu layout: it slides its holder toward a target x, scales the holder
 * while pressed, and reacts when a press is dragged off the menu. In simple mode, used when the
 * object has no parent, leaving the menu only calls onClicked. Otherwise it shows the world object
 * at the pointer, hands it to its PickController for dragging, and removes itself from the layout.
 * A lock overlay follows lock events for the world object, and TryToUnlock spends currency or
 * falls back to an in-app purchase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Zalmera
{
    public class MenuLayoutItem : MonoBehaviour, IPointerDownHandler
    {
        [HideInInspector]
        public RectTransform rect;
        [HideInInspector]
        public MenuLayout layout;
        [HideInInspector]
        public MenuLayout.LayoutType layoutType;

        public GameObject worldObject;
        public MenuLockItem lockObject;

        [HideInInspector]
        public bool UpdatePosition = false;
        [HideInInspector]
        public float TargetPosition = 0;

        Image locked;

        [HideInInspector]
        public bool Simple = false;

        public float ItemHeight = 80;

        public System.Action<MenuLayoutItem> onClicked;

        public Animator animator;
        /// <summary>
        /// The lock overlay follows the lock state of this item's world object, as
        /// MenuLayout.AddPrefab sets it.
        /// </summary>
        private void LockStateChanged(GameObject obj)
        {
            // Only events for this item's own world object are handled; MenuLockItem raises one on
            // every lock change.
            if (obj == worldObject)
            {
                locked.enabled = lockObject.IsLocked;
                locked.gameObject.SetActive(lockObject.IsLocked);
            }
        }

        void Awake()
        {
            // With no parent the item drives its own RectTransform; otherwise it moves its
            // grandparent and expects a lock Image as its first child.
            if (this.transform.parent == null)
            {
                rect = this.GetComponent<RectTransform>();
                Simple = true;
                return;
            }

            rect = transform.parent.parent.GetComponent<RectTransform>();
            locked = transform.GetChild(0).GetComponent<Image>();

            EventsManager.Instance.OnItemLockStateChanged += LockStateChanged;
        }

        public void GoDirectlyToPos()
        {
            // x comes from TargetPosition and y from ItemHeight, the same point the Update lerp
            // heads for.
            rect.anchoredPosition = new Vector2(TargetPosition, this.ItemHeight);
        }
        /// <summary>
        /// Done is set once a purchase is paid for and never cleared, so repeated calls cannot
        /// charge twice.
        /// </summary>
        bool Done = false;

        IEnumerator WaitToEvent()
        {
            // Waiting 0.8 seconds after the "Buy" animation starts delays the unlock and the star
            // refresh until after it plays.
            animator.Play("Buy");
            yield return new WaitForSeconds(0.8f);

            MenuCanvas.Instance.UpdateStarsAmmount();
            MenuLockItem.SetLockState(worldObject, false);
        }
        public void TryToUnlock()
        {
            if (Done)
            {
                return;
            }

            // Passing true deducts the price and saves when the balance is enough; for example, 5
            // stars against a price of 3 leaves 2.
            if (MenuLockItem.CheckIfCurrencyIsEnough(lockObject.currency, lockObject.Price, true))
            {
                Done = true;

                if (animator != null)
                {
                    StartCoroutine(WaitToEvent());
                }
                else
                {
                    MenuLockItem.SetLockState(worldObject, false);
                    MenuCanvas.Instance.UpdateStarsAmmount();
                }

            }
            else if (lockObject.currency == MenuLockItem.CurrencyType.Iap)
            {
                // The purchase fallback runs only for Iap items whose balance is short, passing
                // the nearest parent RawImage's texture and SecondaryPrice.
                UnityEngine.UI.RawImage image = this.gameObject.GetComponentInParent<RawImage>();

                CharacterUnlocker.Instance.TryToUnlock(worldObject, image.texture, lockObject.SecondaryPrice);
            }
        }
        /// <summary>
        /// g rises by 14 × deltaTime, so a scale change takes about 0.07 seconds. It is clamped at
        /// 1 so the end scale is exact, and it starts from the current scale, so a new call picks
        /// up where the last one left off.
        /// </summary>
        IEnumerator scale(float scale)
        {
            float g = 0;
            Vector3 start = transform.parent.gameObject.transform.localScale;

            while (g < 1)
            {
                g += Time.deltaTime * 14;
                if (g > 1)
                {
                    g = 1;
                }

                transform.parent.gameObject.transform.localScale = Vector3.Lerp(start, Vector3.one * scale, g);
                yield return null;
            }
        }
        bool Track = false;
        void Update()
        {
            if (Track)
            {
                // Releasing ends the press and scales back. While the press goes on, the overlap
                // check runs every frame, and once the pointer leaves every UI-tagged object,
                // Click fires.
                if (Input.GetMouseButtonUp(0))
                {
                    Track = false;

                    if(!Simple)
                    StartCoroutine(scale(1f));
                }else
                {
                    UItagged t = null;
                    if (!MenuCanvas.Instance.IsOverGameObject(ref t))
                    {
                        Click();
                    }
                }
            }

            if (UpdatePosition)
            {
                // Only the x gap is tested. Each frame covers 10 × deltaTime of the remaining gap
                // (about a sixth at 60 fps), and motion stops within 0.2 units.
                float MagToTarget = Mathf.Abs(TargetPosition - rect.anchoredPosition.x);

                if (MagToTarget > 0.2f)
                {
                    rect.anchoredPosition = Vector2.Lerp(rect.anchoredPosition, new Vector2(TargetPosition, this.ItemHeight), 10 * Time.deltaTime);
                }
                else
                {
                    UpdatePosition = false;
                }
            }
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            Track = true;

            if (!Simple)
                StartCoroutine(scale(1.1f));
        }

        void Click()
        {

            if (Simple)
            {
                // One click a press: tracking ends here.
                Track = false;
                if (onClicked != null)
                {
                    onClicked(this);
                }

                return;
            }

            // A locked item ignores the click, and because tracking stays on, the check repeats
            // each frame until release.
            if (lockObject != null && lockObject.IsLocked)
            {
                return;
            }


            // The world object must carry a PickController, since pc is used without a null check;
            // CharController is optional.
            CharController cc = worldObject.GetComponent<CharController>();
            PickController pc = worldObject.GetComponent<PickController>();

            if (cc != null)
                cc.ResetVis();

            if (!worldObject.activeInHierarchy)
                worldObject.SetActive(true);

            Vector3 pos = InputManager.Instance.GetMousePosition;
            // A z of -999 places the picked object in front before the drag begins.
            pos.z = -999;

            worldObject.transform.position = pos;

            pc.MouseDown();

            InputManager.Instance.TopMost = pc;
            pc.SetSortingOrderTo(1011, "S_DRAG");

            // The layout forgets the item before its holder is destroyed.
            layout.Remove(this);
            Destroy(transform.parent.gameObject);
        }
    }
}
