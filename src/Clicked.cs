/*
 * Fires onClick when the PickController on this object reports a mouse-down.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Zalmera
{
    public class Clicked : MonoBehaviour
    {
        #region -- Internal --

        PickController pc;
        public UnityEvent onClick;

        #endregion -- Internal --
        private void Click()
        {
            // The handler stays subscribed while the component is disabled, so this check keeps it
            // silent.
            if (!enabled)
                return;

            if (onClick != null)
                onClick.Invoke();
        }

        #region -- Unity --

        void Awake()
        {
            Help.FillComponent(gameObject, ref pc, Help.Fill.Default);
            pc.OnMouseDown += Click;
        }
        #endregion -- Unity --
    }
}
