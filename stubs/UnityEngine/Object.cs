// Stand-in for Unity's Object, GameObject and Component: the object tree, Unity's null rule,
// components, Find, tags, SendMessage, Instantiate (cloning serialized fields) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal static int nextId = 1;
        [NonSerialized] readonly int id = nextId++;
        string objName = "";
        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;
        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        /// <summary>Unity throws when the game reaches into a destroyed object; the stand-in's own
        /// code still may. Called from the member the game used.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Alive()
        {
            if (destroyed && new System.Diagnostics.StackFrame(2).GetMethod()?.DeclaringType?.Assembly != typeof(Object).Assembly)
                throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, go => { go.transform.position = position; go.transform.rotation = rotation; });
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate<Object>(original, position, rotation);

        public static void Destroy(Object o) => Destroy(o, 0);
        public static void Destroy(Object o, float t)
        {
            if (IsNull(o)) return;
            Engine.ScheduleDestroy(o, t);
        }
        public static void DestroyImmediate(Object o) { if (!IsNull(o)) Engine.DestroyNow(o); }
        public static void DontDestroyOnLoad(Object o)
        {
            var go = o as GameObject ?? (o as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in GameObject.all.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (typeof(T) == typeof(GameObject)) { list.Add(go as T); continue; }
                foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
            }
            return list.ToArray();
        }
    }

    public class MissingReferenceException : Exception { public MissingReferenceException(string m) : base(m) { } }

    /// <summary>
    /// Only two members are defined in this stub, unlike Unity, whose HideFlags also has the
    /// separate flags (HideInHierarchy, HideInInspector, DontSave and others) that HideAndDontSave
    /// combines.
    /// </summary>
    public enum HideFlags { None = 0, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool activeSelfValue = true;
        public int layer;
        public bool isStatic;
        string tagValue = "Untagged";
        /// <summary>
        /// Any string is stored here, so a tag not defined in the project is accepted in this stub,
        /// unlike Unity, which throws when a game object is given an undefined tag.
        /// </summary>
        public string tag { get => tagValue; set => tagValue = value ?? "Untagged"; }
        Transform own;
        public Transform transform { [MethodImpl(MethodImplOptions.NoInlining)] get { Alive(); return own; } private set => own = value; }
        public GameObject gameObject => this;
        /// <summary>
        /// Always gives the active scene in this stub, unlike Unity, where it gives the scene the
        /// object belongs to, which can differ when several scenes are loaded.
        /// </summary>
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types) : this(name, false, types) { }
        internal GameObject(string name, bool rect, params Type[] types)
        {
            this.name = name;
            all.Add(this);
            transform = rect || types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (var t in types) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        void Attach(Component c) { c.gameObject = this; components.Add(c); }

        internal void SetActiveSilently(bool v) { activeSelfValue = v; }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetActive(bool value)
        {
            Alive();
            if (activeSelfValue == value) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            if (before != activeInHierarchy) Engine.ActivationChanged(this, !before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// DisallowMultipleComponent is never checked here, so a second copy of such a component is
        /// added in this stub, unlike Unity, which refuses to add it.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            if (type == typeof(RectTransform) && !(transform is RectTransform)) { ReplaceTransform(); return transform; }
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.FillDefaults(c);
            Attach(c);
            Engine.ComponentAdded(c);
            return c;
        }

        void ReplaceTransform()
        {
            var old = transform;
            var rt = new RectTransform();
            rt.CopyFrom(old);
            components[components.IndexOf(old)] = rt;
            rt.gameObject = this;
            transform = rt;
            old.destroyed = true;
        }

        internal void SetTransform(Transform t) { transform = t; }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool inactive, List<T> list)
        {
            if (!inactive && !t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.components) if (!c.destroyed && c is T x) list.Add(x);
            foreach (var ch in t.children.ToArray()) Collect(ch, inactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            // Inactive ancestors are not skipped, so their components are returned in this stub,
            // unlike Unity, whose GetComponentsInParent<T>() leaves out inactive objects unless
            // includeInactive is true.
            for (var t = transform; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        /// <summary>
        /// A plain string comparison in this stub, unlike Unity, which reports an error when the
        /// tag is not defined in the project.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var root in all.ToArray())
                    if (!root.destroyed && root.transform.parent == null && root.name == parts[0] && root.activeInHierarchy)
                    {
                        var found = root.transform.Find(string.Join("/", parts.Skip(1)));
                        if (parts.Length == 1) return root;
                        if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                    }
                return null;
            }
            return all.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// An undefined tag just matches nothing here, giving an empty array, or null from the
        /// single-object forms, unlike Unity, which throws for a tag not defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();

        public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string method, object value) => SendMessage(method, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string method, SendMessageOptions o) => SendMessage(method, null, o);
        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) any |= Engine.CallMessage(mb, method, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }
        public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored, so a missing receiver is never reported in this
            // stub, unlike Unity, which logs an error when RequireReceiver finds no receiver in
            // the hierarchy.
            foreach (var mb in GetComponentsInChildren<MonoBehaviour>()) Engine.CallMessage(mb, method, value);
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;
        public GameObject gameObject { [MethodImpl(MethodImplOptions.NoInlining)] get { Alive(); return owner; } internal set => owner = value; }
        public Transform transform { [MethodImpl(MethodImplOptions.NoInlining)] get { Alive(); return owner?.transform; } }
        public override string name { [MethodImpl(MethodImplOptions.NoInlining)] get { Alive(); return owner.name; } set => owner.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type t) => gameObject.GetComponent(t);
        public Component GetComponent(string t) => gameObject.GetComponent(t);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool inactive) => gameObject.GetComponentInChildren<T>(inactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool inactive) => gameObject.GetComponentsInChildren<T>(inactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => gameObject.GetComponentsInParent<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public void SendMessage(string m) => gameObject.SendMessage(m);
        public void SendMessage(string m, object v) => gameObject.SendMessage(m, v);
        public void SendMessage(string m, object v, SendMessageOptions o) => gameObject.SendMessage(m, v, o);
        public void SendMessage(string m, SendMessageOptions o) => gameObject.SendMessage(m, null, o);
        public void BroadcastMessage(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => gameObject.BroadcastMessage(m, v, o);
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                Engine.EnabledChanged(this, value);
            }
        }
        public bool isActiveAndEnabled => enabledValue && gameObject != null && gameObject.activeInHierarchy;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one- and two-type constructors exist in this stub, unlike Unity, which also has a
        /// constructor taking three types.
        /// </summary>
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// These inspector attributes throw their constructor arguments away in this stub, unlike
    /// Unity, which keeps them in public fields such as header, min and max, tooltip and height.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float a, float b) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float h = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int a, int b) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string n) { } }

    /// <summary>Unity's Instantiate: clones a whole object tree, copying serialized fields and
    /// pointing references inside the tree at the clones.</summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, Action<GameObject> place = null)
        {
            // Anything that is neither a GameObject nor a Component, such as a ScriptableObject,
            // fails on this cast here, unlike Unity, which can instantiate any Object. A null
            // original fails with a NullReferenceException in this stub, where Unity throws an
            // ArgumentException.
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(GameObject src, GameObject dst)>();
            var rootClone = CloneTree(srcGo, map, pairs);
            rootClone.name = srcGo.name + "(Clone)";
            foreach (var (src, dst) in pairs)
            {
                for (int i = 0; i < src.components.Count; i++)
                {
                    var sc = src.components[i];
                    if (sc.destroyed) continue;
                    CopyFields(sc, map[sc], map, sc is Transform);
                }
            }
            var rt = rootClone.transform;
            if (parent != null) rt.SetParentInternal(parent, false);
            place?.Invoke(rootClone);
            // Awake and OnEnable now, as Unity does inside Instantiate.
            Engine.Awaken(rootClone);
            return original is GameObject ? rootClone : (Object)map[original];
        }

        /// <summary>Serialized fields are never null in Unity: empty lists, arrays, strings and
        /// fresh serializable classes, as a newly added component gets them.</summary>
        internal static void FillDefaults(object o)
        {
            if (o.GetType().Assembly == typeof(Object).Assembly) return;
            foreach (var fi in Fields(o.GetType()))
            {
                if (fi.GetValue(o) != null || fi.FieldType.IsValueType || typeof(Object).IsAssignableFrom(fi.FieldType)) continue;
                var t = fi.FieldType;
                if (t == typeof(string)) fi.SetValue(o, "");
                else if (t.IsArray) fi.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (!t.IsAbstract)
                {
                    var v = Activator.CreateInstance(t, true);
                    if (!(v is IList)) FillDefaults(v);
                    fi.SetValue(o, v);
                }
            }
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(GameObject, GameObject)> pairs)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform);
            dst.SetActiveSilently(src.activeSelf);
            dst.tag = src.tag; dst.layer = src.layer; dst.isStatic = src.isStatic;
            map[src] = dst;
            map[src.transform] = dst.transform;
            pairs.Add((src, dst));
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = dst;
                dst.components.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in src.transform.children)
            {
                var cc = CloneTree(ch.gameObject, map, pairs);
                cc.transform.SetParentInternal(dst.transform, false);
            }
            return dst;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var f)) return f;
            var list = new List<FieldInfo>();
            bool engine = t.Assembly == typeof(Object).Assembly;
            for (var x = t; x != null && x != typeof(Object) && x != typeof(object); x = x.BaseType)
            {
                foreach (var fi in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fi.IsNotSerialized || fi.IsInitOnly) continue;
                    bool inEngine = fi.DeclaringType.Assembly == typeof(Object).Assembly;
                    if (!inEngine && !engine && !fi.IsPublic && fi.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!inEngine && fi.Name.Contains("k__BackingField")) continue;
                    if (!Serializable(fi.FieldType)) continue;
                    list.Add(fi);
                }
            }
            return fieldCache[t] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.Assembly == typeof(Object).Assembly) return true;
            if (t.IsGenericType) return false;
            if (t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            return t.IsSerializable;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool transform)
        {
            foreach (var fi in Fields(src.GetType()))
            {
                if (transform && (fi.Name == "parentT" || fi.Name == "children")) continue;
                fi.SetValue(dst, Copy(fi.GetValue(src), fi.FieldType, map));
            }
        }

        static object Copy(object v, Type declared, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), t.GetElementType(), map), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in list) nl.Add(Copy(e, t.GetGenericArguments()[0], map));
                return nl;
            }
            if (!Serializable(t)) return null;
            var n = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
            CopyFields(v, n, map, false);
            return n;
        }
    }
}
