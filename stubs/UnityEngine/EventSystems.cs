// Stand-in for Unity's EventSystems module: each frame the EventSystem raycasts the UI graphics
// under the pointer (topmost first) and sends pointer enter, exit, down, up and click to their
// handlers, as Unity's does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// EventSystem.Process is called by Engine.Step before Update rather than by an input module:
    /// StandaloneInputModule and GraphicRaycaster are empty here, and every enabled root Canvas is
    /// raycast whether or not it has a GraphicRaycaster. In Unity, a canvas without one is never
    /// hit, and no events are sent without an input module.
    /// </summary>
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public int depth { get; set; }
        public Vector2 screenPosition { get; set; }
        public bool isValid => gameObject != null;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem es) { }
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem es) : base(es) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
        public int pointerId { get; set; } = -1;
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool dragging { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        [NonSerialized] GameObject hovered, pressed;
        [NonSerialized] PointerEventData pointer;

        void Awake() { current = this; }
        void OnEnable() { current = this; }

        /// <summary>
        /// Only the field is set in this stub; Unity also sends deselect and select events to the
        /// old and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject go) { currentSelectedGameObject = go; }

        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        /// <summary>
        /// pointerId is ignored and the current mouse position is always tested, unlike Unity,
        /// which checks the pointer with that id.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
            return results.Count > 0;
        }

        /// <summary>Every raycast-target graphic under the position, topmost first.</summary>
        public void RaycastAll(PointerEventData data, List<RaycastResult> results)
        {
            results.Clear();
            var hits = new List<(Graphic g, int canvasOrder, int index)>();
            foreach (var canvas in FindObjectsOfType<Canvas>())
            {
                if (!canvas.enabled || canvas.transform.parent != null && canvas.transform.parent.GetComponentInParent<Canvas>() != null) continue;
                int idx = 0;
                foreach (var g in canvas.GetComponentsInChildren<Graphic>())
                {
                    idx++;
                    if (!g.enabled || !g.raycastTarget || g.rectTransform == null) continue;
                    if (!Visible(g.transform)) continue;
                    if (g.rectTransform.ScreenRect.Contains(data.position)) hits.Add((g, canvas.sortingOrder, idx));
                }
            }
            foreach (var h in hits.OrderByDescending(h => h.canvasOrder).ThenByDescending(h => h.index))
                results.Add(new RaycastResult { gameObject = h.g.gameObject, depth = h.index, screenPosition = data.position });
        }

        static bool Visible(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var s = t.localScale;
                if (s.x == 0 || s.y == 0) return false;
            }
            return true;
        }

        static GameObject Handler<T>(GameObject go) where T : IEventSystemHandler
        {
            for (var t = go?.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(h => !(h is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject go, Action<T> call) where T : IEventSystemHandler
        {
            if (go == null) return;
            foreach (var h in go.GetComponents<T>())
                if (!(h is Behaviour b) || b.isActiveAndEnabled) call(h);
        }

        internal void Process()
        {
            if (!isActiveAndEnabled) return;
            pointer ??= new PointerEventData(this);
            var pos = (Vector2)Input.mousePosition;
            pointer.delta = pos - pointer.position;
            pointer.position = pos;
            var results = new List<RaycastResult>();
            RaycastAll(pointer, results);
            var top = results.Count > 0 ? results[0].gameObject : null;
            pointer.pointerCurrentRaycast = results.Count > 0 ? results[0] : new RaycastResult();

            // Enter and exit along the hierarchy, as Unity does.
            if (top != hovered)
            {
                var oldChain = Chain(hovered); var newChain = Chain(top);
                foreach (var go in oldChain.Where(g => !newChain.Contains(g)))
                    Execute<IPointerExitHandler>(go, h => h.OnPointerExit(pointer));
                pointer.pointerEnter = top;
                foreach (var go in newChain.Where(g => !oldChain.Contains(g)).Reverse())
                    Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(pointer));
                hovered = top;
            }

            if (Input.GetMouseButtonDown(0))
            {
                pointer.pressPosition = pos;
                pointer.pointerPressRaycast = pointer.pointerCurrentRaycast;
                pointer.rawPointerPress = top;
                var down = Handler<IPointerDownHandler>(top);
                Execute<IPointerDownHandler>(down, h => h.OnPointerDown(pointer));
                pressed = down ?? Handler<IPointerClickHandler>(top);
                pointer.pointerPress = pressed;
                // clickCount is always 1 in this stub, while Unity counts quick repeated clicks
                // upward.
                pointer.clickCount = 1;
            }
            if (Input.GetMouseButtonUp(0))
            {
                Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(pointer));
                var click = Handler<IPointerClickHandler>(top);
                if (click != null && click == pressed)
                    Execute<IPointerClickHandler>(click, h => h.OnPointerClick(pointer));
                pressed = null;
                pointer.pointerPress = null;
            }
        }

        static List<GameObject> Chain(GameObject go)
        {
            var list = new List<GameObject>();
            for (var t = go?.transform; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }
    }

    public class StandaloneInputModule : MonoBehaviour { }
    public class GraphicRaycaster : MonoBehaviour { }
}
