/*
 * Anchors a RectTransform to the horizontal centre at full height and sets its width. A nonzero
 * argument to SetDefaultWidth stores a width, and a call with none applies the stored width.
 */
using UnityEngine;

namespace Zalmera
{
    [RequireComponent(typeof(RectTransform))]
    public class MenuLayoutScroll : MonoBehaviour
    {
        [HideInInspector]
        public RectTransform rect;

        private float DefaultWidth;

        void Awake()
        {
            Help.FillComponent(gameObject, ref rect);

            rect.anchorMin = new Vector2(0.5f, 0);
            rect.anchorMax = new Vector2(0.5f, 1);
        }

        public void SetDefaultWidth(float width = 0)
        {
            if (width != 0)
                DefaultWidth = width;
            else
                this.SetWidth(DefaultWidth);
        }

        public void SetWidth(float width)
        {
            // A height delta of 0 keeps the rect exactly as tall as its anchors.
            rect.sizeDelta = new Vector2(width, 0);
        }
    }
}
