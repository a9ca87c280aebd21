// Stand-in for the game engine's player loop (UnityEngine): frames, scenes, messages, coroutines, invokes, destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public interface IScreenText { string ScreenText { get; } }

    internal class SceneData
    {
        public string name;
        public int handle;
        public bool loaded;
        public List<GameObject> roots = new List<GameObject>();
        public List<Transform> RootTransforms() => roots.Select(g => g.tr).ToList();
    }

    public static class Host
    {
        public static bool QuitRequested;
        public static List<string> Log = new List<string>();
        public static event Action FrameStart, Physics, AfterUpdate;
        /// <summary>Raised by Reset after all objects are gone, so stand-ins can clear their own static state.</summary>
        public static event Action OnReset;
        public static Func<string> SelectedName;
        public static Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static List<SceneData> loaded = new List<SceneData>();
        internal static SceneData active, building, ddol;
        static int sceneHandles;
        static List<GameObject> objects = new List<GameObject>();
        static List<Component> components = new List<Component>();
        static List<Component> pendingStart = new List<Component>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Inv> invokes = new List<Inv>();
        static List<(Object o, double at)> destroyQueue = new List<(Object, double)>();
        static List<(string name, LoadSceneMode mode)> pendingLoads = new List<(string, LoadSceneMode)>();
        static List<AsyncOperation> asyncOps = new List<AsyncOperation>();
        static long seq;
        static bool inFrame;
        static int logShown;
        class Inv { public MonoBehaviour target; public string method; public double at; public float rate; }

        // ---------- public host API ----------
        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static bool HasScene(string name) => scenes.ContainsKey(name);

        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            foreach (var s in loaded) s.loaded = false;
            objects.Clear(); components.Clear(); pendingStart.Clear(); coroutines.Clear(); invokes.Clear();
            destroyQueue.Clear(); pendingLoads.Clear(); asyncOps.Clear(); loaded.Clear();
            active = building = ddol = null;
            Time.ResetClock();
            // Reseeding with 0 makes every run after Reset repeat the same random numbers, where
            // Unity seeds from an arbitrary value at startup.
            Random.InitState(0);
            QuitRequested = false; inFrame = false;
            Log.Clear(); logShown = 0;
            PlayerPrefs.Reload();
            Resources.ClearCache();
            OnReset?.Invoke();
        }

        public static void RunSeconds(float seconds)
        {
            // A simulated second is always 60 frames here, so 0.5 seconds gives 30 frames. In
            // Unity the number of frames per second depends on the running frame rate.
            int n = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            inFrame = true;
            try
            {
                RunDestroys();
                Time.Advance();
                Safe(FrameStart);
                Safe(Physics);
                var start = pendingStart.ToList(); pendingStart.Clear();
                foreach (var c in Sorted(start))
                    if (!c.started && Object.Alive(c) && c.enabledCalled && c.IsEnabled) { c.started = true; Call(c, "Start"); }
                var live = Sorted(components.Where(c => c.started)).ToList();
                foreach (var c in live) if (Runs(c)) Call(c, "Update");
                RunInvokes();
                foreach (var c in coroutines.ToArray()) if (!c.done && !c.eof && Ready(c)) Advance(c);
                Safe(AfterUpdate);
                foreach (var c in live) if (Runs(c)) Call(c, "LateUpdate");
                // There is no rendering here, so WaitForEndOfFrame resumes right after LateUpdate
                // instead of after the frame is drawn.
                foreach (var c in coroutines.ToArray()) if (!c.done && c.eof) { c.eof = false; Advance(c); }
                RunDestroys();
                var loads = pendingLoads.ToList(); pendingLoads.Clear();
                foreach (var l in loads) LoadSceneNow(l.name, l.mode);
                foreach (var op in asyncOps.ToArray())
                {
                    if (Time.frameCount < op.readyFrame) continue;
                    // Progress only ever reads 0, 0.9 or 1 here, jumping to 0.9 once the ready
                    // frame arrives, where Unity reports gradual progress while loading.
                    if (op.progress < 0.9f) op.progress = 0.9f;
                    if (!op.allowSceneActivation) continue;
                    asyncOps.Remove(op);
                    op.activate();
                    op.Complete();
                }
            }
            finally { inFrame = false; }
        }

        public static string ScreenText()
        {
            var sb = new StringBuilder();
            sb.Append("[scenes] ").Append(string.Join(", ", loaded.Select(s => s.name))).Append('\n');
            var all = loaded.ToList(); if (ddol != null) all.Add(ddol);
            foreach (var s in all) foreach (var r in s.roots.ToArray()) ScreenWalk(r, sb);
            var sel = SelectedName?.Invoke();
            if (!string.IsNullOrEmpty(sel)) sb.Append("[selected] ").Append(sel).Append('\n');
            for (; logShown < Log.Count; logShown++) sb.Append(Log[logShown]).Append('\n');
            return sb.ToString();
        }
        static void ScreenWalk(GameObject g, StringBuilder sb)
        {
            if (!g.activeInHierarchy) return;
            foreach (var c in g.comps)
                if (c is IScreenText st && c.IsEnabled && !c.destroyed)
                {
                    var t = st.ScreenText;
                    if (!string.IsNullOrEmpty(t)) sb.Append(PathOf(g)).Append(": \"").Append(t.Replace("\n", "\\n")).Append("\"\n");
                }
            foreach (var ch in g.tr.children.ToArray()) ScreenWalk(ch.go, sb);
        }
        public static string PathOf(GameObject g) => g.tr.parent == null ? g.name : PathOf(g.tr.parent.go) + "/" + g.name;

        /// <summary>A prefab: an object outside every scene that gets no messages until instantiated.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var g = new GameObject(name);
            ToAsset(g);
            foreach (var t in components) g.AddComponent(t);
            return g;
        }

        internal static void ToAsset(GameObject g)
        {
            if (g.tr.parentT == null) g.sceneData?.roots.Remove(g);
            g.isAsset = true; g.sceneData = null;
            objects.Remove(g);
            foreach (var c in g.comps) { components.Remove(c); pendingStart.Remove(c); }
            foreach (var ch in g.tr.children) ToAsset(ch.go);
        }

        // ---------- objects ----------
        internal static SceneData TargetScene()
        {
            if (building != null) return building;
            if (active == null) { active = new SceneData { name = "Untitled", handle = ++sceneHandles, loaded = true }; loaded.Add(active); }
            return active;
        }
        internal static void RegisterObject(GameObject g)
        {
            g.seq = ++seq; objects.Add(g);
            g.sceneData = TargetScene(); g.sceneData.roots.Add(g);
        }
        internal static void RegisterComponent(Component c) { c.seq = ++seq; if (!c.go.isAsset) components.Add(c); }
        internal static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed && !g.isAsset).ToArray();
        static bool Deferred(GameObject g) => g.isAsset || (building != null && g.sceneData == building);

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            var list = new List<Object>();
            foreach (var g in objects)
            {
                if (g.destroyed || g.isAsset || (!includeInactive && !g.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(g)) list.Add(g);
                foreach (var c in g.comps) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var g in objects)
            {
                if (g.destroyed || g.isAsset || g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
                var t = g.tr; bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.go.name == parts[i]; }
                if (ok && (!rooted || t.parent == null)) return g;
            }
            return null;
        }

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(g.tr is RectTransform)) g.Attach(new RectTransform());
                return g.tr;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && g.GetComponent(t) == null) AddComponent(g, t);
            var c = (Component)Activator.CreateInstance(type, true);
            g.Attach(c);
            if (g.activeInHierarchy && !Deferred(g)) Wake(c);
            return c;
        }

        internal static void SetActive(GameObject g, bool v)
        {
            if (g.selfActive == v) return;
            bool was = g.activeInHierarchy;
            g.selfActive = v;
            bool now = g.activeInHierarchy;
            if (was && !now) Deactivate(g);
            else if (!was && now) Activate(g);
        }
        internal static void SetEnabled(Behaviour b, bool v)
        {
            if (b.enabledFlag == v) return;
            b.enabledFlag = v;
            if (b.go == null || !b.awoken || !b.go.activeInHierarchy || Deferred(b.go)) return;
            if (v && !b.enabledCalled) { b.enabledCalled = true; Call(b, "OnEnable"); QueueStart(b); }
            else if (!v && b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
        }
        internal static void SetParent(Transform t, Transform p, bool stays)
        {
            if (t.parentT == p) return;
            bool was = t.go.activeInHierarchy;
            var wp = t.position; var wr = t.rotation; var ws = t.lossyScale;
            t.RawSetParent(p);
            if (stays)
            {
                t.rotation = wr; t.position = wp;
                var ps = p == null ? Vector3.one : p.lossyScale;
                t.localScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
            }
            bool now = t.go.activeInHierarchy;
            if (was && !now) Deactivate(t.go); else if (!was && now) Activate(t.go);
        }
        internal static void MoveToScene(GameObject g, SceneData sd)
        {
            if (g.sceneData == sd) return;
            g.sceneData = sd;
            foreach (var c in g.tr.children) MoveToScene(c.go, sd);
        }
        internal static void DontDestroy(Object o)
        {
            var g = o as GameObject ?? (o as Component)?.go;
            if (g == null || g.isAsset) return;
            // A child passed in carries its whole root along, where Unity's DontDestroyOnLoad
            // works only for root objects.
            g = g.tr.root.go;
            if (ddol == null) ddol = new SceneData { name = "DontDestroyOnLoad", handle = ++sceneHandles, loaded = true };
            if (g.sceneData == ddol) return;
            g.sceneData?.roots.Remove(g);
            ddol.roots.Add(g);
            MoveToScene(g, ddol);
        }

        static void Activate(GameObject g)
        {
            if (Deferred(g)) return;
            foreach (var c in g.comps.ToArray()) Wake(c);
            foreach (var ch in g.tr.children.ToArray())
                if (ch.go.selfActive && g.activeInHierarchy) Activate(ch.go);
        }
        static void Wake(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (!c.destroyed && c.IsEnabled && !c.enabledCalled && c.go.activeInHierarchy)
            { c.enabledCalled = true; Call(c, "OnEnable"); QueueStart(c); }
        }
        static void QueueStart(Component c) { if (!c.started && !pendingStart.Contains(c)) pendingStart.Add(c); }
        static void Deactivate(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
            {
                if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
            }
            foreach (var ch in g.tr.children.ToArray()) if (ch.go.selfActive) Deactivate(ch.go);
        }

        internal static void QueueDestroy(Object o, float t)
        {
            destroyQueue.Add((o, Time.t + t));
        }
        static void RunDestroys()
        {
            foreach (var d in destroyQueue.ToArray())
                if (d.at <= Time.t + 1e-6) { destroyQueue.Remove(d); DoDestroy(d.o); }
        }
        internal static void DoDestroy(Object o)
        {
            if (o == null || o.destroyed) return;
            // A Transform passed in destroys its whole GameObject here, where Unity refuses to
            // destroy a Transform and logs an error.
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Deactivate(g);
                DestroyTree(g);
                if (g.tr.parentT != null) g.tr.parentT.children.Remove(g.tr); else g.sceneData?.roots.Remove(g);
            }
            else if (o is Transform t) DoDestroy(t.go);
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
                if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.go.comps.Remove(c); components.Remove(c);
            }
            else o.destroyed = true;
        }
        static void DestroyTree(GameObject g)
        {
            foreach (var ch in g.tr.children.ToArray()) DestroyTree(ch.go);
            foreach (var c in g.comps.ToArray())
            {
                if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true; components.Remove(c);
            }
            g.destroyed = true; objects.Remove(g);
        }

        // ---------- Instantiate ----------
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        internal static Object Clone(Object original, Transform parent, bool stays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.go;
            if (srcGo == null)
            {
                var copy = original.ShallowCopy(); copy.NewId(); copy.name = original.name + "(Clone)";
                CopyFields(copy, new Dictionary<object, object>(), 0, typeof(Object));
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(srcGo, parent, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var kv in map.ToArray())
                if (kv.Value is Component c && !(c is Transform)) CopyFields(c, map, 0, typeof(MonoBehaviour));
            if (parent != null && stays) { root.tr.position = srcGo.tr.position; root.tr.rotation = srcGo.tr.rotation; }
            if (pos.HasValue) { root.tr.position = pos.Value; root.tr.rotation = rot.Value; }
            if (root.activeInHierarchy) Activate(root);
            return (Object)map[original];
        }
        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(true) { name = src.name, layer = src.layer, tag = src.tag, selfActive = src.selfActive, isStatic = src.isStatic };
            g.seq = ++seq;
            map[src] = g;
            if (parent != null) { g.isAsset = parent.go.isAsset; g.sceneData = parent.go.sceneData; }
            else { g.sceneData = TargetScene(); g.sceneData.roots.Add(g); }
            if (!g.isAsset) objects.Add(g);
            foreach (var sc in src.comps)
            {
                var c = (Component)sc.ShallowCopy();
                c.NewId(); c.awoken = c.enabledCalled = c.started = c.startQueued = false;
                c.go = g;
                if (c is Transform t) { t.children = new List<Transform>(); t.parentT = parent; g.tr = t; if (parent != null) parent.children.Add(t); }
                g.comps.Add(c);
                RegisterComponent(c);
                map[sc] = c;
            }
            foreach (var ch in src.tr.children.ToArray()) CloneTree(ch.go, g.tr, map);
            return g;
        }
        static void CopyFields(object obj, Dictionary<object, object> map, int depth, Type stop)
        {
            // Every field has already come across in the shallow copy. Here lists, arrays,
            // dictionaries and [Serializable] classes are also duplicated, with object references
            // remapped to the clones. So fields Unity does not serialize, such as dictionaries and
            // private fields without SerializeField, still come across, unlike with Unity's
            // serialization-based Instantiate.
            for (var t = obj.GetType(); t != null && t != stop && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string)) continue;
                    var v = f.GetValue(obj);
                    var nv = CopyValue(v, map, depth);
                    if (!ReferenceEquals(v, nv)) f.SetValue(obj, nv);
                }
        }
        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v is Delegate) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || depth > 6) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = (Array)a.Clone(); map[v] = na;
                if (!t.GetElementType().IsValueType) for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t); map[v] = nl;
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (v is IDictionary d && t.IsGenericType)
            {
                var nd = (IDictionary)Activator.CreateInstance(t); map[v] = nd;
                foreach (DictionaryEntry e in d) nd[e.Key] = CopyValue(e.Value, map, depth + 1);
                return nd;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
            {
                var c = memberwiseClone.Invoke(v, null); map[v] = c;
                CopyFields(c, map, depth + 1, typeof(object));
                return c;
            }
            return v;
        }

        // ---------- messages ----------
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        /// <summary>Finds an instance method by name (private and inherited too) with the given parameter count (-1: any).</summary>
        public static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && (args < 0 || x.GetParameters().Length == args));
            return methods[(type, name, args)] = m;
        }
        static void Call(Component c, string name) => Invoke(c, FindMethod(c.GetType(), name, 0), null);
        static object Invoke(Component c, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try
            {
                var r = m.Invoke(c, args);
                // Any message that returns IEnumerator, Update included, starts a coroutine here,
                // where Unity allows that only for a few messages such as Start.
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, m.Name);
                return r;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }
        static void Safe(Action a)
        {
            if (a == null) return;
            foreach (Action h in a.GetInvocationList()) { try { h(); } catch (Exception e) { Debug.LogException(e); } }
        }
        static bool Runs(Component c) => !c.destroyed && c.enabledCalled && c.IsEnabled && c.go.activeInHierarchy;
        static int OrderOf(Type t)
        {
            for (; t != null; t = t.BaseType) if (ExecutionOrder.TryGetValue(t, out var o)) return o;
            return 0;
        }
        static IEnumerable<Component> Sorted(IEnumerable<Component> list) => list.OrderBy(c => OrderOf(c.GetType())).ThenBy(c => c.seq);

        internal static void SendMessage(GameObject g, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (!g.activeInHierarchy) return;
            bool found = false;
            foreach (var c in g.comps.ToArray())
            {
                if (c.destroyed) continue;
                var t = c.GetType();
                var m = hasValue ? FindMethod(t, name, 1) ?? FindMethod(t, name, 0) : FindMethod(t, name, 0) ?? FindMethod(t, name, 1);
                if (m == null) continue;
                found = true;
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                Invoke(c, m, args);
            }
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            if (FindMethod(mb.GetType(), name, 0) == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
            invokes.Add(new Inv { target = mb, method = name, at = Time.t + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name) => invokes.RemoveAll(i => i.target == (object)mb && (name == null || i.method == name));
        internal static bool IsInvoking(MonoBehaviour mb, string name) => invokes.Any(i => i.target == (object)mb && (name == null || i.method == name));
        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (!Object.Alive(i.target)) { invokes.Remove(i); continue; }
                if (Time.t + 1e-6 < i.at) continue;
                if (i.rate < 0) invokes.Remove(i); else i.at += Math.Max(i.rate, 1e-4);
                Call(i.target, i.method);
            }
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> pred)
        {
            foreach (var c in coroutines.ToArray()) if (c.owner == (object)mb && pred(c)) { c.done = true; coroutines.Remove(c); }
        }
        static bool Ready(Coroutine c)
        {
            if (!Object.Alive(c.owner) || !c.owner.go.activeInHierarchy) return false;
            if (c.frame >= Time.frameCount) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.t + 1e-6 >= c.until;
                case Coroutine ch: return ch.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }
        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;
            if (!more)
            {
                c.done = true; coroutines.Remove(c);
                foreach (var w in coroutines.ToArray()) if (!w.done && w.wait == (object)c && Object.Alive(w.owner) && w.owner.go.activeInHierarchy) Advance(w);
                return;
            }
            var y = c.routine.Current;
            c.frame = Time.frameCount; c.wait = y; c.eof = false;
            switch (y)
            {
                case WaitForSeconds w: c.until = Time.t + w.seconds; break;
                case WaitForEndOfFrame _: c.eof = true; break;
                case CustomYieldInstruction _: break;
                case IEnumerator e: c.wait = StartCoroutine(c.owner, e, null); break;
            }
        }

        // ---------- scenes ----------
        internal static void RequestLoad(string name, LoadSceneMode mode)
        {
            CheckScene(name);
            if (inFrame) pendingLoads.Add((name, mode)); else LoadSceneNow(name, mode);
        }
        internal static AsyncOperation RequestLoadAsync(string name, LoadSceneMode mode)
        {
            CheckScene(name);
            var op = new AsyncOperation { readyFrame = Time.frameCount + 1 };
            op.activate = () => LoadSceneNow(name, mode);
            asyncOps.Add(op);
            return op;
        }
        internal static AsyncOperation RequestUnload(SceneData sd)
        {
            if (sd == null || !sd.loaded) return null;
            var op = new AsyncOperation { readyFrame = Time.frameCount };
            op.activate = () => UnloadNow(sd);
            asyncOps.Add(op);
            return op;
        }
        static void CheckScene(string name)
        {
            if (name == null || !scenes.ContainsKey(name))
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been registered with the host");
        }
        internal static void LoadSceneNow(string name, LoadSceneMode mode)
        {
            CheckScene(name);
            if (mode == LoadSceneMode.Single) foreach (var s in loaded.ToArray()) UnloadNow(s);
            var sd = new SceneData { name = name, handle = ++sceneHandles, loaded = true };
            loaded.Add(sd);
            if (mode == LoadSceneMode.Single || active == null) { active = sd; Time.levelLoadTime = Time.t; }
            var prev = building; building = sd;
            try { scenes[name](); Placeholders.Fill(sd, objects); }
            finally { building = prev; }
            foreach (var c in Sorted(components.Where(c => c.go.sceneData == sd && !c.go.isAsset).ToList()))
                if (c.go.activeInHierarchy) Wake(c);
            SceneManager.RaiseLoaded(new Scene(sd), mode);
        }
        internal static void UnloadNow(SceneData sd)
        {
            if (!sd.loaded) return;
            foreach (var g in sd.roots.ToArray()) DoDestroy(g);
            sd.loaded = false;
            loaded.Remove(sd);
            if (active == sd) active = loaded.FirstOrDefault();
            SceneManager.RaiseUnloaded(new Scene(sd));
        }
        internal static SceneData SceneByName(string name) => loaded.FirstOrDefault(s => s.name == name);
    }
}
