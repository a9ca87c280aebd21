// Stand-in for the game engine's core object model (UnityEngine: Object, GameObject, Component, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objName = "";
        public HideFlags hideFlags;
        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().Name + ")";
        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            if (!la || !lb) return la == lb;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && !Alive(this));
        public override int GetHashCode() => id;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!ReferenceEquals(obj, null)) Host.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!ReferenceEquals(obj, null)) Host.DoDestroy(obj); }
        /// <summary>
        /// allowAssets is ignored and every call goes on to DestroyImmediate(obj); Unity refuses to
        /// destroy an asset unless allowAssets is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowAssets) => DestroyImmediate(obj);
        public static void DontDestroyOnLoad(Object target) => Host.DontDestroy(target);

        public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Host.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Host.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Host.Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Host.Clone(original, parent, false, position, rotation);
        public static Object Instantiate(Object original) => Host.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Host.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Host.Clone(original, parent, worldPositionStays, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Clone(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Host.Clone(original, parent, false, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => Host.FindObjects(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Host.FindObjects(typeof(T), false).Cast<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Host.FindObjects(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Host.FindObjects(type, false).ToArray();
        public static Object[] FindObjectsOfType(Type type, bool includeInactive) => Host.FindObjects(type, includeInactive).ToArray();
        internal Object ShallowCopy() => (Object)MemberwiseClone();
        internal void NewId() => id = ++nextId;
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool selfActive = true;
        internal SceneData sceneData;
        internal bool isAsset;
        internal long seq;
        string objTag = "Untagged";
        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Host.RegisterObject(this);
            bool rect = components != null && components.Contains(typeof(RectTransform));
            Attach(rect ? new RectTransform() : new Transform());
            if (components != null)
                foreach (var t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(bool raw) { }

        internal void Attach(Component c)
        {
            c.go = this;
            if (c is Transform t) { if (tr != null) { t.CopyFrom(tr); comps[comps.IndexOf(tr)] = t; } else comps.Add(t); tr = t; }
            else comps.Add(c);
            Host.RegisterComponent(c);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => !destroyed && selfActive && (tr.parent == null || tr.parent.go.activeInHierarchy);
        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }
        /// <summary>
        /// The setter stores any string, whereas Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get => objTag; set => objTag = value; }
        public bool CompareTag(string t) => objTag == t;
        public Scene scene => new Scene(sceneData);
        public void SetActive(bool value) => Host.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Host.AddComponent(this, type);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public Component GetComponent(string type) => comps.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => comps.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => comps.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => InChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type) => InParent(type).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => InParent(typeof(T), includeInactive).Cast<T>().ToArray();

        internal IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (destroyed || (!includeInactive && !activeInHierarchy)) yield break;
            foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            foreach (var ch in tr.children.ToArray())
                foreach (var c in ch.go.InChildren(type, includeInactive)) yield return c;
        }
        IEnumerable<Component> InParent(Type type, bool includeInactive = false)
        {
            for (var t = tr; t != null; t = t.parent)
                if (includeInactive || t.go.activeInHierarchy)
                    foreach (var c in t.go.comps) if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
        }

        public void SendMessage(string methodName) => Host.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => Host.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => Host.SendMessage(this, methodName, null, false, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Host.SendMessage(this, methodName, value, true, options);
        /// <summary>
        /// The options argument is ignored: each object from this one up to the root is sent the
        /// message with DontRequireReceiver. Unity instead reports a missing receiver when
        /// RequireReceiver is given.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        { for (var t = tr; t != null; t = t.parent) Host.SendMessage(t.go, methodName, value, value != null, SendMessageOptions.DontRequireReceiver); }
        /// <summary>
        /// The options argument is only passed down to children, and each Host call uses
        /// DontRequireReceiver. So RequireReceiver never reports a missing receiver here, unlike
        /// Unity.
        /// </summary>
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            Host.SendMessage(this, methodName, value, value != null, SendMessageOptions.DontRequireReceiver);
            foreach (var ch in tr.children.ToArray()) ch.go.BroadcastMessage(methodName, value, options);
        }

        public static GameObject Find(string name) => Host.FindGameObject(name);
        /// <summary>
        /// Any tag string is accepted and an unknown tag just gives null. Unity throws when the tag
        /// is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Host.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.AllObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        /// <summary>
        /// This stub makes an empty object with only a Transform, named after the enum value (for
        /// example "Cube"). Unity also adds a mesh filter, a renderer and a matching collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString());
    }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, enabledCalled, started, startQueued;
        internal long seq;
        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public void GetComponents<T>(List<T> results) => go.GetComponents(results);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => go.GetComponentsInChildren(includeInactive, results);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public Component GetComponentInParent(Type type) => go.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(methodName, value, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, value, options);
        internal virtual bool IsEnabled => true;
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled { get => enabledFlag; set => Host.SetEnabled(this, value); }
        public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
        internal override bool IsEnabled => enabledFlag;
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout = true;
        public static void print(object message) => Debug.Log(message);
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Host.FindMethod(GetType(), methodName, value != null ? 1 : 0) ?? Host.FindMethod(GetType(), methodName, -1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Host.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(Coroutine routine) => Host.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => Host.StopCoroutines(this, c => c.routine == routine);
        public void StopCoroutine(string methodName) => Host.StopCoroutines(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => Host.StopCoroutines(this, c => true);
        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Host.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Host.CancelInvoke(this, methodName);
        public bool IsInvoking() => Host.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Host.IsInvoking(this, methodName);
    }
}
