// Stand-in for Unity's UI module: graphics keep their values (nothing is drawn), Button invokes
// onClick when clicked through the EventSystem, CanvasScaler scales the canvas to the screen,
// HorizontalLayoutGroup lays its children in a row.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool overrideSorting;
        public float planeDistance = 100;

        /// <summary>Pixels of the screen per canvas unit, from the CanvasScaler.</summary>
        public float scaleFactor
        {
            get
            {
                var scaler = GetComponent<UI.CanvasScaler>();
                if (scaler == null || scaler.uiScaleMode != UI.CanvasScaler.ScaleMode.ScaleWithScreenSize) return 1;
                // Unity's logarithmic blend of the width and height ratios.
                float w = (float)Math.Log2(Screen.width / scaler.referenceResolution.x), h = (float)Math.Log2(Screen.height / scaler.referenceResolution.y);
                return Mathf.Pow(2, Mathf.Lerp(w, h, scaler.matchWidthOrHeight));
            }
        }

        internal Camera RenderCamera => renderMode == RenderMode.ScreenSpaceCamera ? worldCamera : null;

        /// <summary>The root canvas rectangle's place: on the screen in pixels, or in front of
        /// its camera in world units.</summary>
        internal Vector3 RootPosition
        {
            get
            {
                var cam = RenderCamera;
                if (cam == null) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                return cam.transform.position + cam.transform.forward * planeDistance;
            }
        }
        internal float RootScale
        {
            get
            {
                var cam = RenderCamera;
                return cam == null ? scaleFactor : 2 * cam.orthographicSize / Screen.height * scaleFactor;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }

    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public void SetNativeSize() { }
        public void CrossFadeAlpha(float a, float d, bool i) { color.a = a; }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public Type type;
        public float fillAmount = 1;
        public bool preserveAspect;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    /// <summary>Takes the press itself, as Unity's does, so a press on a button does not reach
    /// the handlers of its parents.</summary>
    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable = true;
        public void OnPointerDown(PointerEventData eventData) { }
        public void OnPointerUp(PointerEventData eventData) { }
        public Graphic targetGraphic;
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true, vertical = true;
        public float scrollSensitivity = 1;
        public Vector2 velocity;
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
        public void StopMovement() { velocity = Vector2.zero; }
    }

    /// <summary>Lays its active children out left to right from its upper left corner, each at
    /// its own size, spacing apart; redone every frame before drawing, as the canvas does.</summary>
    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing;

        void LateUpdate()
        {
            var area = ((RectTransform)transform).rect;
            float x = area.xMin;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform r)) continue;
                var size = r.rect.size;
                r.localPosition = new Vector3(x + size.x * r.pivot.x, area.yMax - size.y * (1 - r.pivot.y), r.localPosition.z);
                x += size.x + spacing;
            }
        }
    }

    public class LayoutElement : MonoBehaviour { public float preferredWidth, preferredHeight; }
    public class Mask : MonoBehaviour { }
}
