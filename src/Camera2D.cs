/*
 * Gives other code the view's width and edge points in world units, read from the orthographic
 * Camera on the same object. Instance is set in Awake, and the camera is looked up lazily on first
 * use, so the properties also work before this object's Awake has run.
 */
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// The edges of the orthographic camera's view on this object, in world units.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class Camera2D : MonoBehaviour
    {
        public static Camera2D Instance;
        Camera cam;

        void Awake()
        {
            Instance = this;
        }

        Camera Cam
        {
            get
            {
                if (cam == null)
                    cam = GetComponent<Camera>();
                return cam;
            }
        }

        /// <summary>
        /// The width is twice the orthographic size times the aspect: size 7.68 at 16:9 gives about
        /// 27.31 units.
        /// </summary>
        public float Width { get { return Cam.orthographicSize * 2f * Cam.aspect; } }

        public Vector3 TopLeft { get { return Cam.ViewportToWorldPoint(new Vector3(0f, 1f, 0f)); } }
        public Vector3 TopRight { get { return Cam.ViewportToWorldPoint(new Vector3(1f, 1f, 0f)); } }
        public Vector3 BottomLeft { get { return Cam.ViewportToWorldPoint(new Vector3(0f, 0f, 0f)); } }
        public Vector3 MiddleLeft { get { return Cam.ViewportToWorldPoint(new Vector3(0f, 0.5f, 0f)); } }
        public Vector3 MiddleRight { get { return Cam.ViewportToWorldPoint(new Vector3(1f, 0.5f, 0f)); } }
    }
}
