/*
 * Manages one horizontally scrolling strip of menu thumbnails that slides up from the bottom of
 * the canvas. Show and Hide animate the strip's anchored y and the scale of its ButtonRect, with
 * IsMoving set for the length of the animation. Items are kept in layoutItems in left-to-right
 * order: Add inserts each one next to the item nearest its x, CalculateWidth sizes the
 * MenuLayoutScroll content, and Arrange gives each item a target x. A GamesLayout takes part in
 * showing and hiding but ignores every item operation. Pointer handlers keep the static
 * LayoutDragged flag, and horizontal scrolling is switched off while a character is being dragged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

namespace Zalmera
{
    [RequireComponent(typeof(RectTransform))]
    public class MenuLayout : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Static, so it is shared by all layouts: a press on any layout sets it and a release on
        /// any layout clears it.
        /// </summary>
        public static bool LayoutDragged;

        public void OnPointerDown(PointerEventData eventData)
        {
            LayoutDragged = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            LayoutDragged = false;
        }

        void OnCharacterDragState(bool state)
        {
            if(state)
                scrollRect.horizontal = false;
            else scrollRect.horizontal = true;
        }

        public RectTransform ButtonRect; //associated with the button

        RectTransform rect;

        public enum LayoutType : byte
        {
            CharactersLayout,
            ClothesLayout,
            GamesLayout
        }

        public bool IsVisible;

        public float Height = 240f;
        public float AnimationSpeed = 4f;

        MenuLayoutScroll scroll;
        ScrollRect scrollRect;

        public Transform ItemsTransform;
        public LayoutType layoutType;
        public bool IsMoving;
        public float SpaceBetwen = 10f;
        public List<MenuLayoutItem> layoutItems = new List<MenuLayoutItem>();

        /// <summary>
        /// Each Awake overwrites it, so with several layouts it refers to whichever one woke last.
        /// </summary>
        public static MenuLayout Instance = null;

        public int ItemWidth = 190;

        public GameObject itemPrefab;

        void Awake()
        {
            Instance = this;

            Help.FillComponent<RectTransform>(gameObject, ref rect);
            // MenuLayoutScroll is looked for among the children, while the RectTransform and
            // ScrollRect come from this object.
            Help.FillComponent<MenuLayoutScroll>(gameObject, ref scroll, Help.Fill.Child);
            Help.FillComponent<ScrollRect>(gameObject, ref scrollRect);

            // Anchoring at bottom centre makes anchoredPosition.y count from the parent's bottom
            // edge, which is what the Show and Hide targets use.
            rect.anchorMin = new Vector2(0.5f, 0);
            rect.anchorMax = new Vector2(0.5f, 0);

            EventsManager.Instance.OnCharacterDragState += OnCharacterDragState;
        }

        public void SetWidth(float width)
        {

            // The side inset is taken twice, once for each edge. Width 1280 with anchored x 20
            // gives 1240 by Height (240 by default).
            rect.sizeDelta = new Vector2(width - (rect.anchoredPosition.x * 2), Height);
            scroll.SetWidth(width);
            scroll.SetDefaultWidth(width);

        }

        /// <summary>
        /// Progress grows by AnimationSpeed per second, so 4 takes about 0.25 s. The button scale
        /// lerps from its current value each frame and eases out, but it still reaches the target
        /// because i ends at 1.
        /// </summary>
        IEnumerator AnimateRutine(float yPos, float scale)
        {
            //is moving activated
            IsMoving = true;

            float i = 0;

            Vector2 start = rect.anchoredPosition;
            Vector2 end = rect.anchoredPosition;

            end.y = yPos;

            while (i < 1)
            {

                i += AnimationSpeed * Time.deltaTime;
                if (i > 1) i = 1;

                rect.anchoredPosition = Vector2.Lerp(start, end, i);
                ButtonRect.localScale = Vector2.Lerp(ButtonRect.localScale, new Vector2(scale, scale), i);

                yield return null;
            }

            IsMoving = false;
        }

        /// <summary>
        /// Change the anchor pos and scales up the button
        /// </summary>
        public void Show()
        {
            IsVisible = true;

            // With the default Height of 240, the strip rises to y 120 and the button grows to
            // 1.2.
            StartCoroutine(AnimateRutine(Height / 2, 1.2f));
        }

        /// <summary>
        /// Change backs
        /// </summary>
        public void Hide()
        {
            IsVisible = false;
            // With Height 240, the strip drops to y -480, well below the bottom edge, and the
            // button goes back to scale 1.
            StartCoroutine(AnimateRutine(-Height * 2, 1f));
        }

        /// <summary>
        /// Content width for the scroll: items plus the gaps between them plus half an item. Three
        /// items of 190 with 10 spacing give 570 + 20 + 95 = 685. The -1 result always loses the
        /// "&gt; rect width" tests, so callers fall back to SetDefaultWidth.
        /// </summary>
        public float CalculateWidth()
        {
            if (layoutType == LayoutType.GamesLayout)
                return -1;

            if (layoutItems.Count == 0)
                return -1;

            return ((layoutItems.Count * ItemWidth) + (SpaceBetwen * (layoutItems.Count - 1))) + (ItemWidth / 2);
        }

        private void Arrange()
        {
            if (layoutType == LayoutType.GamesLayout)
                return;

            //ARRANGE

            float halfWidth = scroll.rect.sizeDelta.x / 2 - (ItemWidth / 2) - (SpaceBetwen);

            //Not always centered because the first item is at X: 0
            for (int i = 0; i < layoutItems.Count; i++)
            {
                // Slots are 200 apart with the defaults. On a 1280-wide scroll halfWidth is 640 -
                // 95 - 10 = 535, so items 0, 1 and 2 get -545, -345 and -145.
                float targetX = ((ItemWidth) * i) + (SpaceBetwen * (i - 1));
                targetX -= halfWidth;

                // Items only receive a target here; setting UpdatePosition hands the movement to
                // the item itself.
                layoutItems[i].UpdatePosition = true;
                layoutItems[i].TargetPosition = targetX;
            }
            //END ARRANGE            
        }

        /// <summary>
        /// Removes only the first item whose worldObject matches, destroys the item's grandparent
        /// object, then resizes the scroll and rearranges the rest.
        /// </summary>
        public void Remove(GameObject itm)
        {
            if (layoutType == LayoutType.GamesLayout)
                return;

            for (int i = 0; i < layoutItems.Count; i++)
            {
                if (layoutItems[i].worldObject == itm)
                {
                    //destroy it from the layout
                    Destroy(layoutItems[i].transform.parent.parent.gameObject);

                    //remove it from the list
                    layoutItems.RemoveAt(i);

                    //Calculate new width
                    float newWidth = CalculateWidth();
                    if (newWidth > rect.sizeDelta.x)
                    {
                        scroll.SetWidth(newWidth);
                    }
                    else
                    {
                        scroll.SetDefaultWidth();
                    }
                    //Arange the layout
                    Arrange();
                    break;
                }
            }
        }

        /// <summary>
        /// Removes a layout item ( used when drag onto the game character)
        /// </summary>
        /// <param name="itm"></param>
        public void Remove(MenuLayoutItem itm)
        {
            // Unlike the GameObject overload, this one only drops the entry from the list and
            // destroys nothing; the item's object is left to the caller.
            if (layoutType == LayoutType.GamesLayout)
                return;

            layoutItems.Remove(itm);
            float newWidth = CalculateWidth();
            if (newWidth > rect.sizeDelta.x)
            {
                scroll.SetWidth(newWidth);
            }
            else
            {
                scroll.SetDefaultWidth();
            }
            Arrange();
        }

        private void Add(MenuLayoutItem itm, bool toParent = true)
        {
            if (layoutType == LayoutType.GamesLayout)
                return;

            // Items built by AddPrefab sit two levels under their prefab root, so that root is the
            // part moved into ItemsTransform. A direct UI object is moved on its own.
            if (toParent)
            {
                itm.transform.parent.parent.SetParent(ItemsTransform);
                itm.transform.parent.parent.localScale = new Vector3(1, 1, 1);

            }
            else
            {
                itm.transform.SetParent(ItemsTransform);
                itm.transform.localScale = new Vector3(1, 1, 1);
            }
            // With an empty list the item is appended and the method returns before the width and
            // Arrange steps.
            if (layoutItems.Count == 0)
            {
                //add the first worldObject here
                layoutItems.Add(itm);
                return;
            }

            //ADD

            itm.layout = this;
            itm.layoutType = this.layoutType;

            float minDist = 9999;
            int index = 0;
            // Finds the listed item whose anchored x is closest. The list is already ordered, so
            // inserting beside it keeps the order.
            for (int i = 0; i < layoutItems.Count; i++)
            {
                if (itm == layoutItems[i])
                    continue;

                float dist = Mathf.Abs(itm.rect.anchoredPosition.x - layoutItems[i].rect.anchoredPosition.x);
                if (dist < minDist)
                {
                    index = i;
                    minDist = dist;
                }
            }

            // itm goes before the nearest item when it is to its left, else right after it; past
            // the last one it is appended.
            List<MenuLayoutItem> following = new List<MenuLayoutItem>();
            // Example: with items at -545, -345 and -145, a new item at -300 is nearest to index
            // 1, and since -300 > -345 it goes in at index 2, giving the order 0, 1, new, 2.
            for (int i = itm.rect.anchoredPosition.x < layoutItems[index].rect.anchoredPosition.x ? index : index + 1; i < layoutItems.Count; i++)
            {
                following.Add(layoutItems[i]);
            }

            for (int i = 0; i < following.Count; i++)
            {
                layoutItems.Remove(following[i]);
            }

            layoutItems.Add(itm);

            for (int i = 0; i < following.Count; i++)
            {
                layoutItems.Add(following[i]);
            }

            float newWidth = CalculateWidth();
            if (newWidth > rect.sizeDelta.x)
            {
                scroll.SetWidth(newWidth);
            }
            else
            {
                scroll.SetDefaultWidth();
            }

            Arrange();
            //END ADD
        }

        /// <summary>
        /// Compares by world object, not by thumbnail. It is always false for GamesLayout, which
        /// never lists items.
        /// </summary>
        public bool ItemExists(GameObject ob)
        {
            if (layoutType == LayoutType.GamesLayout)
                return false;

            for (int i = 0; i < layoutItems.Count; i++)
            {
                if (ob == layoutItems[i].worldObject)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a thumbnail from itemPrefab. A pointer with no MenuLockItem is logged and gets an
        /// unlocked thumbnail.
        /// </summary>
        public void AddPrefab(RenderTexture texture, GameObject pointer, bool Snap = true, bool toMouse = false)
        {
            if (layoutType == LayoutType.GamesLayout)
                return;

            // Child 0 of the MenuLayoutItem is the lock overlay, and the item must sit two levels
            // under this prefab's root to match Add and Remove.
            GameObject obj = Instantiate(itemPrefab, ItemsTransform.position, Quaternion.identity);

            //tell the raw image about the texture
            obj.GetComponentInChildren<RawImage>().texture = texture;

            obj.transform.SetParent(ItemsTransform);
            // SetParent keeps the world transform by default, which can change the local scale, so
            // it is reset to 1.
            obj.transform.localScale = new Vector3(1, 1, 1);

            //assign the rectangle anchored position for the menu item
            MenuLayoutItem itm = obj.GetComponentInChildren<MenuLayoutItem>();
            if (itm.rect == null)
                Help.FillComponent<RectTransform>(obj, ref itm.rect);

            itm.layout = this;
            itm.layoutType = layoutType;
            itm.worldObject = pointer;

            MenuLockItem LockedObject = pointer.GetComponent<MenuLockItem>();
            if (LockedObject == null)
                Debug.Log("LockItm is missing on:" + pointer.name);

            itm.lockObject = LockedObject;

            if (LockedObject != null && LockedObject.IsLocked)
            {
                itm.transform.GetChild(0).GetComponent<Image>().enabled = true;
                itm.transform.GetChild(0).gameObject.SetActive(true);
                StarsBar stars = itm.transform.GetChild(0).GetComponentInChildren<StarsBar>();
                stars.SetLock(LockedObject);
                stars.StarsChanged();
            }
            else
            {
                itm.transform.GetChild(0).GetComponent<Image>().enabled = false;
                itm.transform.GetChild(0).gameObject.SetActive(false);
            }

            // The drop position is set before Add, so the nearest-item insertion places the
            // thumbnail where it was released.
            if (toMouse)
            {
                Vector3 pos = InputManager.Instance.GetMousePosition;
                pos.z = 0; 

                obj.transform.position = pos;
            }

            Add(itm);

            // Snapping comes after Add, because only then have Arrange set the item's target
            // position.
            if (Snap)
                itm.GoDirectlyToPos();
        }

        /// <summary>
        /// Turns an existing UI object into a layout item by adding the component. Add moves it
        /// directly under ItemsTransform instead of moving a grandparent.
        /// </summary>
        public void AddPrefabDirectly(GameObject UiObject, bool snap)
        {
            if (layoutType == LayoutType.GamesLayout)
                return;

            //add the the menu layout item manually
            MenuLayoutItem itm = UiObject.AddComponent<MenuLayoutItem>();
            Add(itm, false);

            if (snap)
                itm.GoDirectlyToPos();
        }


    }
}
