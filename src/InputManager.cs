using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Turns the mouse into picks. A press not over the UI makes the topmost PickController on
    /// L_PICK the TopMost and sends it MouseDown, MouseDrag while held and MouseUp on release. A
    /// press on no object swipes the location, with inertia after release.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        public static InputManager Instance;

        public PickController TopMost { get; set; }
        /// <summary>While true, input is ignored.</summary>
        public bool Disable { get; set; }
        /// <summary>While true, the button counts as held.</summary>
        public bool SimulateMouseDown { get; set; }

        /// <summary>Share of the swipe speed kept each frame after release.</summary>
        const float InertiaDamping = 0.9f;

        FixedScrollQueue scrollSpeeds = new FixedScrollQueue(5);
        bool wasHeld;
        bool swiping;
        PickController released;
        PickController pressed;
        float inertia;
        Vector3 lastScreen;

        public Vector3 GetMousePosition
        {
            get { return Utilities.MousePosition; }
        }

        void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            if (Disable)
                return;

            bool held = Input.GetMouseButton(0) || SimulateMouseDown;
            Vector3 screen = Input.mousePosition;

            if (held && !wasHeld)
                Press(screen);
            else if (held)
                Hold(screen);
            else if (wasHeld)
                Release();

            if (!held && inertia != 0f)
            {
                ScreenManager.Instance.ScreenScroll(new Vector3(inertia, 0f, 0f));
                inertia *= InertiaDamping;
                if (Mathf.Abs(inertia) < 0.001f)
                    inertia = 0f;
            }

            wasHeld = held;
        }

        void Press(Vector3 screen)
        {
            inertia = 0f;
            bool overUI = MenuCanvas.Instance != null && MenuCanvas.Instance.IsMouseOverUI();
            PickController pick = FindTopMost();

            // Only pickables that are part of the UI themselves can be pressed over it.
            if (pick != null && (!overUI || pick.GetComponent<RectTransform>() != null))
            {
                TopMost = pick;
                pressed = pick;
                ((IPickable)pick).MouseDown();
            }
            else if (pick == null && !overUI)
            {
                swiping = true;
                lastScreen = screen;
                scrollSpeeds.Clear();
            }
        }

        void Hold(Vector3 screen)
        {
            if (TopMost != null)
            {
                ((IPickable)TopMost).MouseDrag();
            }
            else if (swiping && !MenuLayout.LayoutDragged)
            {
                Vector3 delta = Camera.main.ScreenToWorldPoint(screen) - Camera.main.ScreenToWorldPoint(lastScreen);
                ScreenManager.Instance.ScreenScroll(delta);
                scrollSpeeds.EnqueueFloat(delta.x);
            }
            lastScreen = screen;
        }

        void Release()
        {
            if (TopMost != null)
            {
                IPickable pick = TopMost;
                pick.MouseUp();
                released = TopMost;
            }
            else if (swiping)
            {
                if (scrollSpeeds.HasScrollHistory())
                    inertia = scrollSpeeds.AverageInertia();
            }
            // A pick replaced during the hold (a spawner handing over its new object) still gets
            // the MouseUp for the MouseDown it was sent.
            if (pressed != null && pressed != released)
                ((IPickable)pressed).MouseUp();
            pressed = null;
            swiping = false;
        }

        /// <summary>
        /// The released pick stays TopMost for the rest of the frame, so every Update of that
        /// frame still sees what was let go.
        /// </summary>
        void LateUpdate()
        {
            if (released != null && TopMost == released)
                TopMost = null;
            released = null;
        }

        /// <summary>
        /// The pickable under the pointer drawn in front: highest sorting order, then nearest z.
        /// The game makes an object untouchable by switching off its BoxCollider2D, so only a
        /// pickable whose box is on can be pressed; a hit on any of its colliders counts.
        /// </summary>
        PickController FindTopMost()
        {
            PickController best = null;
            int bestOrder = int.MinValue;
            foreach (var hit in Utilities.Ray2DAll(LayerMask.GetMask("L_PICK")))
            {
                PickController pc = hit.collider.GetComponentInParent<PickController>();
                if (pc == null || !pc.enabled || !pc.BoxColliderObj.enabled)
                    continue;
                int order = pc.MainSprite != null ? pc.MainSprite.sortingOrder : int.MinValue + 1;
                if (best == null || order > bestOrder || (order == bestOrder && pc.transform.position.z < best.transform.position.z))
                {
                    best = pc;
                    bestOrder = order;
                }
            }
            return best;
        }
    }
}
