// Stand-in for the Unity engine's object model and script runtime: scene graph, components, lifecycle messages, coroutines, Invoke, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public string name
        {
            get { return this is Component c && c.go != null ? c.go._name : _name; }
            set { if (this is Component c && c.go != null) c.go._name = value; else _name = value; }
        }

        public static void Destroy(Object obj) { if (obj) Engine.pendingDestroy.Add(obj); }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = Engine.CloneTree(source, null, map);
            Engine.CopyFields(map);
            clone.name = source.name + "(Clone)";
            if (clone.activeSelf) Engine.Activate(clone);
            return (T)map[original];
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) return g;
                T t = go.GetComponent<T>();
                if (t != null) return t;
            }
            return null;
        }

        public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null) && !exists.destroyed; }
        public static bool operator ==(Object x, Object y) { bool xn = !x, yn = !y; return xn || yn ? xn && yn : ReferenceEquals(x, y); }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }
    }

    public class Component : Object
    {
        internal GameObject go;
        public Transform transform { get { return go.transform; } }
        public GameObject gameObject { get { return go; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        internal bool awoken, started, enabledCalled;
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set { if (_enabled == value) return; _enabled = value; if (go.activeInHierarchy && awoken) Engine.SetEnabledState(this, value); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            co.MoveNext();
            return co;
        }

        public void StopAllCoroutines() { Engine.coroutines.RemoveAll(c => c.owner == this); }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.PendingInvoke { target = this, method = methodName, at = Engine.time + time });
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        bool _active = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every object here gets a RectTransform as its transform, unlike Unity, where a new
            // GameObject gets a plain Transform.
            transform = new RectTransform { go = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy { get { return _active && !destroyed && !asset && (transform.parentT == null || transform.parentT.go.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool was = activeInHierarchy;
            _active = value;
            if (!was && activeInHierarchy) Engine.Activate(this);
            else if (was && !activeInHierarchy) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is Behaviour && activeInHierarchy && !Engine.loading) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T t = GetComponent<T>();
            if (t != null) return t;
            foreach (Transform child in transform.children)
            {
                t = child.go.GetComponentInChildren<T>(includeInactive);
                if (t != null) return t;
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
            {
                if (!t.go.activeInHierarchy) continue;
                T c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// worldPositionStays is ignored because this stub keeps no positions. Unity, when it is
        /// true, adjusts local position, rotation and scale so the world values stay.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = go.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(go);
            parentT = parent;
            if (parent != null) parent.children.Add(this); else Engine.roots.Add(go);
            if (!was && go.activeInHierarchy) Engine.Activate(go);
            else if (was && !go.activeInHierarchy) Engine.Deactivate(go);
        }

        /// <summary>
        /// Only a direct child's name matches here; Unity's Find also takes a slash-separated path
        /// down several levels.
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.go.name == n); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// The offsets are only stored values here. In Unity they are derived from the anchors,
        /// sizeDelta and anchoredPosition, and setting one changes those.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
    }

    public class Debug
    {
        static void Write(string text)
        {
            lock (Engine.Logs) { Engine.Logs.Add(text); Console.WriteLine(text); }
        }
        public static void Log(object message) { Write(message?.ToString() ?? "Null"); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception e) { Write("Exception: " + e); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
    }

    public sealed class Application
    {
        public static string persistentDataPath { get { return Engine.dataPath; } }
        /// <summary>
        /// Always false in this stub; Unity returns true when running inside the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Only sets QuitRequested and logs. Unity ends the player and ignores the call in the
        /// Editor.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; Debug.Log("Application.Quit"); }
    }

    public sealed class Resources
    {
        /// <summary>
        /// Finds only components on scene objects, never prefabs made by MakePrefab; Unity also
        /// returns loaded assets.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.AllObjects().SelectMany(g => g.GetComponents<T>()).ToArray(); }
    }

    public sealed class Screen
    {
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
    }

    public enum DeviceOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
    }

    public class Time
    {
        public static float deltaTime { get { return Engine.deltaTime; } }
        public static float time { get { return Engine.time; } }
    }

    public class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.Portrait;
        /// <summary>
        /// Always false in this stub, as is GetMouseButtonUp; Unity reports the frame on which the
        /// button went down.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return false; }
        /// <summary>
        /// Only Escape can be down, and only on the frame PressBack chose; Unity reads every key
        /// from the device.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return Engine.keyDownFrame == Engine.FrameCount && key == KeyCode.Escape; }
        /// <summary>Presses the Android back key for the next frame.</summary>
        public static void PressBack() { Engine.keyDownFrame = Engine.FrameCount + 1; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }

    public enum KeyCode { Escape = 27 }

    public sealed class Coroutine : IEnumerator
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        public object Current { get { return null; } }
        public void Reset() { }

        public bool MoveNext()
        {
            Engine.coroutines.Remove(this);
            while (stack.Count > 0)
            {
                bool more;
                try { more = stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; stack.Clear(); break; }
                if (!more) { stack.Pop(); continue; }
                object y = stack.Peek().Current;
                if (y is IEnumerator inner && !(y is Coroutine)) { stack.Push(inner); continue; }
                wait = y;
                frame = Engine.FrameCount;
                if (y is WaitForSeconds w) resumeAt = Engine.time + w.seconds;
                Engine.coroutines.Add(this);
                return true;
            }
            done = true;
            return false;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (!owner || !owner.gameObject.activeInHierarchy) { Engine.coroutines.Remove(this); done = true; return false; }
            switch (wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Engine.FrameCount > frame && Engine.time >= resumeAt - 1e-4f;
                case Coroutine c: return !endOfFrame && c.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && Engine.FrameCount > frame;
            }
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    /// <summary>
    /// Empty in this stub; Unity's class wraps a Java object.
    /// </summary>
    public class AndroidJavaObject { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored here; Unity adds the required component when this one is added.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    /// <summary>The engine's own loop: what the start uses to load a scene, step frames and deliver native messages.</summary>
    public static class Engine
    {
        internal class PendingInvoke { public MonoBehaviour target; public string method; public float at; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Component> toStart = new List<Component>();
        internal static float time, deltaTime;
        internal static bool loading;
        internal static int keyDownFrame = -1;
        internal static string dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-persistent");
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static readonly List<string> Logs = new List<string>();

        // As in Unity, an exception left unhandled on another thread is printed and the app goes on (kept out of Logs: it may land in a later scene).
        static Engine()
        {
            System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e => { Console.WriteLine("Exception on a worker thread: " + e); return true; });
        }
        public static bool QuitRequested { get; set; }
        public static int FrameCount { get; private set; }
        public static IReadOnlyList<GameObject> Roots { get { return roots; } }

        /// <summary>Empties the scene and starts a new one whose persistentDataPath is the given folder.</summary>
        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject g in AllObjects().ToList()) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
            roots.Clear(); pendingDestroy.Clear(); invokes.Clear(); coroutines.Clear(); toStart.Clear();
            lock (Logs) Logs.Clear();
            time = 0; deltaTime = 0; FrameCount = 0; keyDownFrame = -1; QuitRequested = false;
            dataPath = persistentDataPath;
            System.IO.Directory.CreateDirectory(dataPath);
            Screen.orientation = ScreenOrientation.Portrait;
            Input.deviceOrientation = DeviceOrientation.Portrait;
            ResetHooks?.Invoke();
        }

        /// <summary>Called by Reset so that other stand-ins drop their static state.</summary>
        public static event Action ResetHooks;

        /// <summary>While loading, components get no messages: the scene is wired first, as Unity loads it.</summary>
        public static void BeginLoad() { loading = true; }
        public static void EndLoad()
        {
            loading = false;
            foreach (GameObject go in roots.ToList()) if (go.activeInHierarchy) Activate(go);
        }

        /// <summary>Marks a built object as a prefab asset: outside the scene, never messaged.</summary>
        public static GameObject MakePrefab(GameObject go) { roots.Remove(go); go.asset = true; return go; }

        public static void Step(float dt = 1f / 30f)
        {
            FrameCount++;
            deltaTime = dt;
            time += dt;
            foreach (Component c in toStart.ToList())
            {
                toStart.Remove(c);
                if (c && c.enabledCalled && !c.started) { c.started = true; Call(c, "Start"); }
            }
            foreach (Component c in Behaviours().ToList())
                if (c && c.started && c.enabledCalled) Call(c, "Update");
            foreach (PendingInvoke inv in invokes.Where(i => i.at <= time).ToList())
            {
                invokes.Remove(inv);
                if (inv.target) Call(inv.target, inv.method);
            }
            foreach (Coroutine co in coroutines.ToList()) if (co.Ready(false)) co.MoveNext();
            foreach (Coroutine co in coroutines.ToList()) if (co.Ready(true)) co.MoveNext();
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        public static void RunFor(float seconds, float dt = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Step(dt);
        }

        /// <summary>What UnitySendMessage does: calls a method by name on the components of the named object, with the argument if it takes one (as UTF-8 bytes for a byte[]); an IEnumerator runs as a coroutine.</summary>
        public static bool SendMessage(string objectName, string method, string arg)
        {
            GameObject go = AllObjects().FirstOrDefault(g => g.name == objectName && g.activeInHierarchy);
            if (go == null) { Debug.LogError("SendMessage: no object " + objectName); return false; }
            bool sent = false;
            foreach (Component c in go.components.ToList())
            {
                MethodInfo m = (arg == null ? null : Find(c.GetType(), method, 1)) ?? Find(c.GetType(), method, 0);
                if (m == null) continue;
                Run(c, m, m.GetParameters().Length == 0 ? null : new object[] { m.GetParameters()[0].ParameterType == typeof(byte[]) ? System.Text.Encoding.UTF8.GetBytes(arg) : arg }, true);
                sent = true;
            }
            if (!sent) Debug.LogError("SendMessage " + method + " has no receiver on " + objectName);
            return sent;
        }

        public static void Quit()
        {
            foreach (Component c in Behaviours().ToList()) Call(c, "OnApplicationQuit");
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject r in roots.ToList())
                foreach (GameObject g in Walk(r)) yield return g;
        }

        static IEnumerable<GameObject> Walk(GameObject g)
        {
            if (g.destroyed) yield break;
            yield return g;
            foreach (Transform c in g.transform.children.ToList())
                foreach (GameObject x in Walk(c.go)) yield return x;
        }

        static IEnumerable<Component> Behaviours()
        {
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList()).Where(c => c is Behaviour);
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour)) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (!c.go.activeInHierarchy || c.destroyed) return;
            if (c is Behaviour b && b.enabled && !c.enabledCalled) { c.enabledCalled = true; Call(c, "OnEnable"); }
            if (!c.started) toStart.Add(c);
        }

        internal static void SetEnabledState(Behaviour b, bool on)
        {
            if (on && !b.enabledCalled) { b.enabledCalled = true; Call(b, "OnEnable"); if (!b.started) toStart.Add(b); }
            else if (!on && b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
        }

        internal static void Activate(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) if (go.activeInHierarchy) Wake(c);
            foreach (Transform t in go.transform.children.ToList()) if (t.go.activeSelf) Activate(t.go);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
            foreach (Transform t in go.transform.children.ToList()) Deactivate(t.go);
        }

        static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                foreach (Transform t in go.transform.children.ToList()) DestroyNow(t.go);
                foreach (Component c in go.components.ToList()) DestroyNow(c);
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform); else roots.Remove(go);
                go.destroyed = true;
            }
            else if (o is Component c)
            {
                if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        internal static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            bool wasLoading = loading;
            loading = true;
            var go = new GameObject(src.name);
            map[src] = go;
            go.SetActive(src.activeSelf);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in src.components)
            {
                if (c is Transform) { map[c] = go.transform; continue; }
                map[c] = go.AddComponent(c.GetType());
            }
            foreach (Transform child in src.transform.children) CloneTree(child.go, go.transform, map);
            loading = wasLoading;
            return go;
        }

        internal static void CopyFields(Dictionary<Object, Object> map)
        {
            foreach (var pair in map.ToList())
            {
                if (!(pair.Key is Component from) || from is Transform) continue;
                // Copies every instance field, private and unserialized ones too, unlike Unity's
                // Instantiate, which copies only serialized fields. UnityEvents start empty here,
                // dropping serialized listeners that Unity would copy.
                for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(from);
                        if (v is Object ov && map.TryGetValue(ov, out Object mapped)) v = mapped;
                        else if (v is Events.UnityEventBase) v = Activator.CreateInstance(v.GetType());
                        else if (v is IList list) v = v is Array a ? a.Clone() : Activator.CreateInstance(v.GetType(), list);
                        f.SetValue(pair.Value, v);
                    }
            }
        }

        static MethodInfo Find(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name + args), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name + args)] = m;
        }

        internal static void Call(Component c, string name)
        {
            MethodInfo m = Find(c.GetType(), name, 0);
            if (m != null) Run(c, m, null);
        }

        static void Run(Component c, MethodInfo m, object[] args, bool sent = false)
        {
            try
            {
                object r = m.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb && (sent || m.Name == "Start")) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }
}
