// Stand-in for Unity's rendering: nothing is drawn. Sprites, textures and renderers keep their
// values and bounds; the Camera does the orthographic maths; OnBecameVisible and
// OnBecameInvisible are sent when a renderer's bounds enter the view of any enabled camera or
// leave the views of all of them.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Textures, render targets and particles keep only their sizes and flags. The Camera's maths
    /// is always orthographic and ignores the camera's rotation, whereas Unity projects with
    /// perspective when orthographic is false.
    /// </summary>
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }
        public Texture2D(int width, int height, TextureFormat f, bool mip) : this(width, height) { }
        /// <summary>
        /// ReadPixels and Apply do nothing, so the texture never receives pixels, whereas Unity
        /// copies them from the active render target.
        /// </summary>
        public void ReadPixels(Rect source, int x, int y) { }
        public void Apply() { }
    }
    public enum TextureFormat { RGB24, ARGB32, RGBA32 }
    public enum RenderTextureFormat { Default, ARGB32 }
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public static RenderTexture active { get; set; }
        /// <summary>
        /// Create reports success without allocating anything.
        /// </summary>
        public bool Create() => true;
        public void Release() { }
    }
    public class Material : Object
    {
        public Color color = Color.white;
        public Material(Material m) { if (m != null) { color = m.color; name = m.name; } }
        public Material() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f));
        /// <summary>pivot is given as a fraction of the rect, as in Unity.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material material = new Material();
        public Material sharedMaterial { get => material; set => material = value; }
        [NonSerialized] bool? visible;
        public bool isVisible => visible ?? false;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>
        /// Visibility depends only on the bounds against each viewport and ignores cullingMask and
        /// layers. A disabled renderer is skipped and keeps its last isVisible, whereas Unity
        /// reports it as not visible.
        /// </summary>
        internal static void CheckVisibility()
        {
            var cameras = Camera.allCameras;
            if (cameras.Length == 0) return;
            foreach (var r in Object.FindObjectsOfType<Renderer>())
            {
                if (!r.enabled) continue;
                var b = r.bounds;
                bool now = cameras.Any(cam =>
                {
                    var v0 = cam.WorldToViewportPoint(b.min); var v1 = cam.WorldToViewportPoint(b.max);
                    return v1.x >= 0 && v0.x <= 1 && v1.y >= 0 && v0.y <= 1;
                });
                if (r.visible == now) continue;
                bool first = r.visible == null;
                r.visible = now;
                if (first && !now) continue;
                r.gameObject.SendMessage(now ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                var sb = sprite.bounds;
                var pts = new[] { sb.min, sb.max, new Vector3(sb.min.x, sb.max.y), new Vector3(sb.max.x, sb.min.y) };
                return Bounds.FromPoints(pts.Select(p => transform.TransformPoint(p)));
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        /// <summary>Viewport rectangle in screen fractions.</summary>
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
        /// <summary>
        /// current returns Camera.main, whereas in Unity it is the camera now rendering and null
        /// outside rendering.
        /// </summary>
        public static Camera current => main;
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();

        public int pixelWidth => targetTexture != null ? targetTexture.width : (int)(Screen.width * rect.width);
        public int pixelHeight => targetTexture != null ? targetTexture.height : (int)(Screen.height * rect.height);
        public Rect pixelRect => targetTexture != null ? new Rect(0, 0, targetTexture.width, targetTexture.height)
            : new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight);
        public float aspect => pixelHeight == 0 ? 1 : (float)pixelWidth / pixelHeight;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            var r = pixelRect;
            return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            var r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public void Render() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawWireCube(Vector3 c, Vector3 s) { }
        public static void DrawSphere(Vector3 c, float r) { }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        readonly System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
        /// <summary>The state last asked for by Play.</summary>
        public string CurrentState { get; private set; }
        /// <summary>
        /// Play only records the state name and no state machine runs. A trigger set by SetTrigger
        /// stays true, whereas Unity resets it once a transition uses it.
        /// </summary>
        public void Play(string state) => CurrentState = state;
        public void Play(string state, int layer) => CurrentState = state;
        public void Play(string state, int layer, float time) => CurrentState = state;
        public void SetBool(string n, bool v) => parameters[n] = v;
        public bool GetBool(string n) => parameters.TryGetValue(n, out var v) && (bool)v;
        public void SetTrigger(string n) => parameters[n] = true;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public void SetInteger(string n, int v) => parameters[n] = v;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool playOnAwake = true;
        public void Play() => isPlaying = true;
        public void Play(bool withChildren) => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Stop(bool withChildren) => isPlaying = false;
        /// <summary>
        /// Clear and Emit do nothing, and no particles ever exist.
        /// </summary>
        public void Clear() { }
        public void Emit(int count) { }
        public EmissionModule emission => new EmissionModule(this);
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
        }
        internal bool emissionEnabled = true;
        public Color startColor = Color.white;
        public bool enableEmission { get => emissionEnabled; set => emissionEnabled = value; }
    }
}

namespace UnityEngine
{
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject[] gos, GameObject root) { }
    }
}
