/*
 * Runs the game's bottom menu: it scales the canvas to a 1280x960 reference, owns the child
 * MenuLayout strips and the buttons that toggle them, and slides the ScreenManager camera down by
 * menuHeight when the layouts go from none visible to some visible, then back when none are left.
 * Each toggle method reads IsAnyLayoutVisible before and after its change, and only a real change
 * fires LayoutsStatusChanged and starts MoveCamera. Items reach a layout as thumbnails:
 * RenderThumbnail moves the world object in front of ScreenshotCamera, renders it into a new
 * RenderTexture, puts it back, deactivates it and hands the texture to MenuLayout.AddPrefab.
 * Button presses are ignored while the camera or any layout is still animating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Zalmera
{
    [RequireComponent(typeof(CanvasScaler))]
    [RequireComponent(typeof(Canvas))]
    public class MenuCanvas : MonoBehaviour
    {

        //PUBLIC
        public Text StarsAmmount;
        public Image StarsImage;
        /// <summary>
        /// Set in Awake, so each new MenuCanvas replaces the previous one as the shared reference.
        /// </summary>
        public static MenuCanvas Instance;

        //PRIVATE
        CanvasScaler scaler;
        /// <summary>
        /// Gathered once in Awake. Every loop over it uses that snapshot, so layouts created later
        /// are never seen.
        /// </summary>
        MenuLayout[] childLayout;
        private MenuButton[] menuButtons;

        //Menu resolution
        const int XREZ = 1280;
        /// <summary>
        /// Reference resolution handed to the CanvasScaler. Layout widths are set in these same
        /// units.
        /// </summary>
        const int YREZ = 960;

        //Camera
        public Camera ScreenshotCamera;
        private Texture2D tex;
        /// <summary>
        /// Set by ShowMenu and HideMenu. SceneChanged reads it so that it does not call ShowMenu
        /// again.
        /// </summary>
        public bool MenuIsActive;

        [HideInInspector]
        public bool CameraMoving = false;
        /// <summary>
        /// Distance the camera drops while a layout is open. MoveCamera copies its progress into
        /// bonusHeight.
        /// </summary>
        public float menuHeight;
        /// <summary>
        /// Static so that other code can read the current offset. It runs from 0 to menuHeight
        /// while showing and back while hiding, and HideMenu compares it with menuHeight to tell
        /// whether the menu is fully down.
        /// </summary>
        public static float bonusHeight = 0;

        private float InitialCameraPos;

        /// <summary>
        /// True while any non-null child layout has IsMoving set. The layouts' own IsVisible flags
        /// are not read here.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                foreach (MenuLayout lay in childLayout)
                {
                    if (lay != null)
                        if (lay.IsMoving)
                            return true;
                }
                return false;
            }
        }

        void Awake()
        {
            Instance = this;

            // Gets the CanvasScaler that the RequireComponent attribute guarantees, so the two
            // assignments below can configure it.
            Help.FillComponent<CanvasScaler>(gameObject, ref scaler);

            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(XREZ, YREZ);

            // The default GetComponentsInChildren overload skips inactive children, so only
            // layouts and buttons active at Awake are registered.
            childLayout = gameObject.GetComponentsInChildren<MenuLayout>();
            menuButtons = gameObject.GetComponentsInChildren<MenuButton>();
            // Cached for IsOverGameObject, which would throw if no EventSystem exists in the
            // scene.
            eventsystem = FindObjectOfType<EventSystem>();

            // Each size prefab is instantiated into its static ClothSetup slot and kept inactive.
            // A slot that is already filled is left alone, so a later Awake does not make a second
            // copy.
            if (small_prefab != null)
                if (ClothSetup.smallobj == null)
                {
                    ClothSetup.smallobj = Instantiate(small_prefab, Vector3.zero, Quaternion.identity);
                    ClothSetup.smallobj.SetActive(false);
                }
            if (medium_prefab != null)
                if (ClothSetup.mediumobj == null)
                {
                    ClothSetup.mediumobj = Instantiate(medium_prefab, Vector3.zero, Quaternion.identity);
                    ClothSetup.mediumobj.SetActive(false);
                }
            if (big_prefab != null)
                if (ClothSetup.bigobj == null)
                {
                    ClothSetup.bigobj = Instantiate(big_prefab, Vector3.zero, Quaternion.identity);
                    ClothSetup.bigobj.SetActive(false);
                }

        }

        public System.Action StarsAmmountChanged;
        /// <summary>
        /// Refreshes the counter text from GameManager, then notifies listeners. With 12 stars
        /// collected the label reads "X12".
        /// </summary>
        public void UpdateStarsAmmount()
        {
            StarsAmmount.text = "X" + GameManager.Instance.StarsColected;
            if (StarsAmmountChanged != null)
                StarsAmmountChanged();
        }

        private EventSystem eventsystem;

        /// <summary>
        /// Runs after every Awake in the scene has finished, so each layout has already filled its
        /// rect and scroll references before SetWidth uses them.
        /// </summary>
        void Start()
        {
            //Fetch all layouts and set the width to the menu canvas rect width
            foreach (MenuLayout lay in childLayout)
            {
                // Layouts are sized in reference units (1280), because the scaler keeps the canvas
                // at that logical width whatever the screen is.
                lay.SetWidth(XREZ);
            }

            if (menuButtons == null || menuButtons.Length == 0)
            {
                Debug.Log("Where are the menu buttons?");
            }

            InitialCameraPos = ScreenManager.Instance.transform.position.y;

            UpdateStarsAmmount();

            // Starts in the hidden state, and only afterwards listens for scene loads that call
            // HideMenu or ShowMenu.
            HideMenu();
            EventsManager.Instance.OnLoadScene += SceneChanged;
        }

        private Vector3 initialPos;

        /// <summary>
        /// Lerps the camera's y between its current value and a target over roughly 1/Speed
        /// seconds, mirroring the same progress into bonusHeight. status true lowers the camera by
        /// menuHeight; false returns it. CameraMoving stays true for the whole run, which blocks
        /// CanPressButton.
        /// </summary>
        IEnumerator MoveCamera(bool status)
        {
            CameraMoving = true;

            float progress = 0;

            Vector3 Start = ScreenManager.Instance.transform.position;
            Vector3 Stop = Start;

            if (status)
            {
                Stop.y -= menuHeight;
            }
            else
            {
                // Hiding goes to a fixed y instead of adding menuHeight back, so the camera lands
                // at the same height even if it was partway through a move.
                Stop.y = 7.68f;
            }

            float Speed = SwapSpeed;

            // Show is slightly slower than SwapSpeed and hide almost twice as fast. With SwapSpeed
            // 2, showing advances about 1.905 per second (about 0.52 s) and hiding 3.9 per second
            // (about 0.26 s).
            if (status == true)
            {
                Speed = Speed / 1.05f;
            }
            else
            {
                Speed *= 1.95f;
            }

            while (progress < 1)
            {
                progress += Speed * Time.deltaTime;
                // Clamping makes the last frame land exactly on Stop and on menuHeight or 0, which
                // is what HideMenu's equality test relies on.
                if (progress > 1) progress = 1;

                if (status)
                {
                    //if we want to show the menu: gradually erase the distance
                    bonusHeight = Mathf.Lerp(0, menuHeight, progress);
                }
                else
                {
                    //otherwise bring it back
                    bonusHeight = Mathf.Lerp(menuHeight, 0, progress);
                }

                // Each frame both endpoints take the camera's current x, so only y is animated and
                // horizontal moves made by other code are kept.
                Start.x = Stop.x = ScreenManager.Instance.transform.position.x;

                ScreenManager.Instance.transform.position = Vector3.Lerp(Start, Stop, progress);
                yield return null;
            }

            CameraMoving = false;

        }

        void StatusChanged(bool status)
        {
            StartCoroutine(MoveCamera(status));
        }

        /// <summary>
        /// The main menu always hides the bottom menu. Any other scene shows it unless it is
        /// already marked active.
        /// </summary>
        void SceneChanged(Scene.Type type)
        {
            if (type == Scene.Type.MainMenu)
                HideMenu();
            else
            if (MenuIsActive == false)
                ShowMenu();
            
        }

        /// <summary>
        /// Raycasts every UI element under the mouse and returns true for the first hit that has a
        /// T component, in the order RaycastAll lists them, writing that component into Obj. Obj is
        /// overwritten by every hit it tests, so on a false result it may hold null instead of its
        /// old value. Returns false at once when the pointer is over no UI.
        /// </summary>
        public bool IsOverGameObject<T>(ref T Obj)
        {
            if (eventsystem.IsPointerOverGameObject())
            {
                PointerEventData ped = new PointerEventData(EventSystem.current);
                ped.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                var results = new List<RaycastResult>();

                eventsystem.RaycastAll(ped, results);

                if (results.Count > 0)
                {
                    foreach (RaycastResult res in results)
                    {
                        Obj = res.gameObject.GetComponent<T>();
                        if (Obj != null)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Hide the Layouts with the menu camera
        /// </summary>
        public void HideLayouts()
        {
            // Layouts that are still animating are skipped, so a layout in the middle of showing
            // stays visible and can keep the camera down.
            bool status = IsAnyLayoutVisible();

            foreach (MenuLayout lay in childLayout)
            {
                if (lay.IsVisible)
                {
                    if (!lay.IsMoving)
                        lay.Hide();
                }
            }

            bool visible = IsAnyLayoutVisible();
            // The camera moves and listeners are told only when the overall state changed. Calling
            // this with nothing open does nothing.
            if (status != visible)
            {
                if (LayoutsStatusChanged != null)
                    LayoutsStatusChanged(visible);

                StatusChanged(visible);
            }
        }

        public void HideGamesLayout()
        {
            // Requires a GamesLayout child; a missing one makes the IsVisible read throw. Hide
            // always restarts the slide-out, but the camera returns only if the layout was visible
            // before.
            MenuLayout gameLayout = GetLayout(MenuLayout.LayoutType.GamesLayout);

            bool visible = gameLayout.IsVisible;
            gameLayout.Hide();
           
            bool visible1 = gameLayout.IsVisible;
            if (visible != visible1)
            {
                if (LayoutsStatusChanged != null)
                    LayoutsStatusChanged(visible1);

                StatusChanged(visible1);
            }
        }


        public System.Action<GameObject> OnAddToMenu;
        public System.Action<bool> LayoutsStatusChanged;

        /// <summary>
        /// Adds an item to the menu
        /// </summary>
        /// <param name="obj">The object that is taken a screenshot from</param>
        /// <param name="layoutType"></param>
        /// <param name="wasDropped"></param>
        /// <param name="Offset"></param>
        /// <param name="background"></param>
        public void AddItemToLayout(GameObject obj, MenuLayout.LayoutType layoutType, bool wasDropped, float Offset, Transform background = null)
        {
            // Items already listed are not added. Locked items are added too, as locked
            // thumbnails; an obj with no MenuLockItem counts as unlocked.
            MenuLayout lay = GetLayout(layoutType);

            // Nothing is rendered when no layout of that type exists or when the object is already
            // listed in it.
            if (lay != null)
                if (!lay.ItemExists(obj))
                    RenderThumbnail(obj, lay, wasDropped, Offset, background);
        }

        /// <summary>
        /// Removes an item from the menu by its layout and by its representation GO "MenuUIObject"
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="layoutType"></param>
        public void RemoveFromLayout(GameObject obj, MenuLayout.LayoutType layoutType)
        {
            MenuLayout lay = GetLayout(layoutType);

            if (lay != null)
            {
                lay.Remove(obj);
            }
        }

        /// <summary>
        /// Adds the object only when the pointer is over a MenuLayout of the requested type. The
        /// add passes wasDropped true, so the thumbnail starts at the mouse and is not snapped into
        /// place.
        /// </summary>
        public bool AddIfOverUI(GameObject obj, MenuLayout.LayoutType layoutType, float Offset)
        {
            MenuLayout lay = null;
            if (Instance.IsOverGameObject(ref lay))
            {
                if (lay.layoutType == layoutType)
                {
                    AddItemToLayout(obj, layoutType, true, Offset, null);
                    return true;
                }
            }

            return false;
        }

        void RenderThumbnail(GameObject obj, MenuLayout Layout, bool wasDropped, float Offset, Transform background)
        {
            // Puts obj into a neutral pose (no parent, zero rotation, unit scale) so that every
            // thumbnail is framed the same way. The Rigidbody2D is made kinematic, and obj must
            // have one or GetComponent returns null and the line throws. It is not set back here.
            Transform oldParent = obj.transform.parent;
            obj.transform.parent = null;//to remove the sorting group

            ScreenshotCamera.gameObject.SetActive(true);
            ScreenshotCamera.gameObject.layer = 4;   //the menu layer

            Vector3 oldScale = obj.transform.localScale;
            Vector3 oldRotation = obj.transform.eulerAngles;
            Vector3 oldLocalRotation = obj.transform.localEulerAngles;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            countTexture++;
            obj.GetComponent<Rigidbody2D>().isKinematic = true;

            // One new 256x512 texture per thumbnail. The layout keeps it on the item's RawImage,
            // and countTexture only gives it a distinct name.
            RenderTexture renderTexture = new RenderTexture(256, 512, 0, RenderTextureFormat.Default);
            renderTexture.name = "Screenshot_" + countTexture;

            initialPos = obj.transform.position;

            // ScreenshotCamera has to be framed on (-100, -100) for this to work; Offset shifts
            // the object and its background up or down inside that frame.
            obj.transform.position = new Vector3(-100, -100 + Offset, 0);

            if (background != null)
            {
                background.gameObject.SetActive(true);
                background.position = new Vector3(-100, -100 + Offset, 0);
            }

            ScreenshotCamera.targetTexture = renderTexture;
            // Render draws right away into targetTexture, so the object can be moved back on the
            // next lines within the same frame.
            ScreenshotCamera.Render();



            if (background != null)
            {
                background.gameObject.SetActive(false);
                background = null;
            }


            ScreenshotCamera.gameObject.layer = 0;   //revert to pre render settings
            ScreenshotCamera.gameObject.SetActive(false);


            // The saved transform values are written back before the parent is restored, and then
            // the world object is deactivated because from now on the menu thumbnail stands in for
            // it.
            obj.transform.position = initialPos;
            obj.transform.localScale = oldScale;
            obj.transform.eulerAngles = oldRotation;
            obj.transform.localEulerAngles = oldLocalRotation;
            obj.transform.parent = oldParent;
            obj.SetActive(false);

            // Dropped items are added unsnapped at the mouse position. Other items snap straight
            // to their slot.
            if (wasDropped == false)
                Layout.AddPrefab(renderTexture, obj);
            else
                Layout.AddPrefab(renderTexture, obj, false, true);

            if (OnAddToMenu != null)
                OnAddToMenu(obj);

        }

        /// <summary>
        /// True when the pointer is over any UI element, since every UI element carries a
        /// RectTransform.
        /// </summary>
        public bool IsMouseOverUI()
        {
            RectTransform rect = null;
            if (Instance.IsOverGameObject(ref rect))
            {
                return true;
            }

            return false;
        }

        public void HideMenu()
        {
            // The camera is sent back only when bonusHeight equals menuHeight, meaning the menu
            // finished lowering. HideLayouts below can also start a return when a layout was open.
            if (bonusHeight == menuHeight)
                StartCoroutine(MoveCamera(false));

            MenuIsActive = false;

            // Only the parent of the first Characters button found is toggled; other button types
            // are left as they are.
            foreach (MenuButton button in menuButtons)
            {
                if (button.buttonType == MenuButton.ButtonType.Characters)
                {
                    button.transform.parent.gameObject.SetActive(false);
                    break;
                }
            }

            HideLayouts();
        }

        /// <summary>
        /// Start animating the camera to fit the new menu
        /// </summary>
        public void ShowMenu()
        {
            // Only marks the menu active and shows the Characters button's parent. The camera
            // drops later, when a layout opens through SwapToLayout.
            MenuIsActive = true;

            foreach (MenuButton button in menuButtons)
            {
                if (button.buttonType == MenuButton.ButtonType.Characters)
                {
                    button.transform.parent.gameObject.SetActive(true);
                    break;
                }
            }
        }

        /// <summary>
        /// Blocks button input while the camera or any layout is animating, so show and hide
        /// coroutines on the same object do not overlap.
        /// </summary>
        bool CanPressButton()
        {
            if (CameraMoving)
                return false;

            foreach (MenuLayout lay in childLayout)
            {
                if (lay.IsMoving)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// MainMenu here means nothing is saved. WaitForLayoutClose stores the scene left behind
        /// when Home is pressed.
        /// </summary>
        Scene.Type saved = Scene.Type.MainMenu;

        /// <summary>
        /// Goes back once to the scene saved by PressedHome and clears it, so a second call returns
        /// false.
        /// </summary>
        public bool Restore()
        {
            if (saved != Scene.Type.MainMenu)
            {
                ScreenManager.Instance.GoToScene(saved);

                saved = Scene.Type.MainMenu;
                return true;
            }

            return false;
        }

        IEnumerator WaitForLayoutClose()
        {
            // The open layout is captured before HideLayouts clears its IsVisible flag, because
            // getActiveLayout would return null afterwards.
            MenuLayout layout = getActiveLayout();
            HideLayouts();

            if (layout != null)
            {
                //only wait if we have an active layout hidden
                yield return new WaitWhile(() => layout.IsMoving);
            }

            // The current scene is saved only after the layout has finished sliding out, so
            // Restore can return to it later.
            saved = ScreenManager.Instance.SelectedScene;
            ScreenManager.Instance.GoToScene(Scene.Type.MainMenu);
        }

        public void PressedHome()
        {
            if (!CanPressButton())
                return;

            StartCoroutine(WaitForLayoutClose());
        } 

        /// <summary>
        /// Returns the first child layout of that type, or null if none was registered in Awake.
        /// </summary>
        public MenuLayout GetLayout(MenuLayout.LayoutType layoutType)
        {
            foreach (MenuLayout lay in childLayout)
            {
                if (lay.layoutType == layoutType)
                {
                    return lay;
                }
            }

            return null;
        }
        //Internal Use
        public void SetLayoutVisibility(MenuLayout.LayoutType layoutType, bool MakeVisible)
        {
            // Show or Hide is called only when the state would change, so a layout already in
            // place does not start another animation. This method does not move the camera or
            // notify listeners.
            MenuLayout lay = GetLayout(layoutType);

            if (lay != null)
            {
                if (MakeVisible)
                {
                    if (lay.IsVisible == false)
                        lay.Show();
                }
                else
                {
                    if (lay.IsVisible)
                        lay.Hide();
                }
            }
            else
            {
                Debug.Log("Where is the:" + layoutType.ToString() + "?");
            }
        }

        public bool IsAnyLayoutVisible()
        {
            foreach (MenuLayout lay in childLayout)
            {
                if (lay.IsVisible)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Toggles the target layout and hides every other visible one. With Clothes open, pressing
        /// Characters opens Characters and closes Clothes; some layout stays visible, so the camera
        /// does not move. Pressing Characters again leaves none visible, so the camera rises and
        /// LayoutsStatusChanged(false) fires. A type with no layout makes MenuTo.IsVisible throw.
        /// </summary>
        public void SwapToLayout(MenuLayout.LayoutType to)
        {
            if (!CanPressButton())
                return;

            bool status = IsAnyLayoutVisible();

            MenuLayout MenuTo = GetLayout(to);

            SetLayoutVisibility(to, !MenuTo.IsVisible);

            foreach (MenuLayout lay in childLayout)
            {
                if (lay.layoutType != to)
                {
                    if (lay.IsVisible)
                        lay.Hide();
                }
            }

            bool visible = IsAnyLayoutVisible();
            if (status != visible)
            {
                if (LayoutsStatusChanged != null)
                    LayoutsStatusChanged(visible);

                StatusChanged(visible);
            }

        }

        //brings another layout, while hiding th active on if such exists
        public void SwapToLayout1(MenuLayout.LayoutType to)
        {
            // When another layout is open, this only hides it and does not show the target, so a
            // second press is needed to open it. Pressing the open layout's own button closes it.
            if (!CanPressButton())
                return;

            bool status = IsAnyLayoutVisible();

            //get the layout with that type
            MenuLayout MenuTo = GetLayout(to);

            //check if there is an already active layout
            MenuLayout CurrentActive = getActiveLayout();

            //if the new to layout is already active, just switch it off
            if (MenuTo == CurrentActive)
            {
                MenuTo.Hide();
            }
            else
            { //if the active layout is empty, just show the desired one
                if (CurrentActive == null)
                    MenuTo.Show();
                else  //otherwise hide the active one
                    CurrentActive.Hide();
            }

            bool visible = IsAnyLayoutVisible();
            if (status != visible)
            {
                if (LayoutsStatusChanged != null)
                    LayoutsStatusChanged(visible);

                StatusChanged(visible);
            }
        } 

        /// <summary>
        /// Returns the first layout with IsVisible set. SwapToLayout keeps at most one visible, so
        /// that is normally the only one.
        /// </summary>
        public MenuLayout getActiveLayout()
        {
            foreach (MenuLayout lay in childLayout)
            {
                if (lay.IsVisible)
                {
                    return lay;
                }
            }

            return null;
        }

        public void PressedCharacters()
        {
            // Each button handler routes through SwapToLayout, which applies the CanPressButton
            // check.
            SwapToLayout(MenuLayout.LayoutType.CharactersLayout);
        }


        public void PressedClothes()
        {
            SwapToLayout(MenuLayout.LayoutType.ClothesLayout);
        }

        public void PressedGames()
        {
            SwapToLayout(MenuLayout.LayoutType.GamesLayout);
        }


        /// <summary>
        /// Progress per second for MoveCamera, before its show and hide multipliers.
        /// </summary>
        public float SwapSpeed;
        public GameObject big_prefab;
        public GameObject medium_prefab;
        public GameObject small_prefab;
        int countTexture = 0;
    }
}
