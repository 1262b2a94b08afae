// Compiling, empty-bodied signatures of the missing surface that src/ uses: shapes only, no behaviour.
using System;
using System.Collections;

namespace UnityEngine
{
    // ---------------------------------------------------------------- object model
    public class Object
    {
        public string name { get; }

        public static void Destroy(Object obj) { }
        public static T Instantiate<T>(T original) where T : Object { return default(T); }
        public static T FindObjectOfType<T>() where T : Object { return default(T); }

        // Unity's "fake null": a destroyed object == null and converts to false.
        public static implicit operator bool(Object exists) { return false; }
        public static bool operator ==(Object x, Object y) { return false; }
        public static bool operator !=(Object x, Object y) { return false; }
        public override bool Equals(object other) { return false; }
        public override int GetHashCode() { return 0; }
    }

    public class Component : Object
    {
        public Transform transform { get; }
        public GameObject gameObject { get; }
        public T GetComponent<T>() { return default(T); }
    }

    public class Behaviour : Component
    {
        public bool enabled { set { } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return null; }
        public void Invoke(string methodName, float time) { }
    }

    public sealed class GameObject : Object
    {
        public Transform transform { get; }
        public GameObject gameObject { get; }          // returns itself in Unity
        public bool activeInHierarchy { get; }
        public void SetActive(bool value) { }
        public T GetComponent<T>() { return default(T); }
        public T GetComponentInChildren<T>(bool includeInactive) { return default(T); }
        public T GetComponentInParent<T>() { return default(T); }
    }

    public class Transform : Component, IEnumerable
    {
        public Transform parent { set { } }
        public Vector3 localScale { set { } }
        public void SetParent(Transform parent, bool worldPositionStays) { }
        public IEnumerator GetEnumerator() { return null; }   // foreach: direct children (Transform)
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
    }

    // ---------------------------------------------------------------- engine services
    public class Debug
    {
        public static void Log(object message) { }
        public static void LogWarning(object message) { }
        public static void LogError(object message) { }
        public static void LogFormat(string format, params object[] args) { }
        public static void LogErrorFormat(string format, params object[] args) { }
    }

    public sealed class Application
    {
        public static string persistentDataPath { get; }
        public static bool isEditor { get; }
        public static int targetFrameRate { set { } }
        public static void Quit() { }
    }

    public sealed class Screen
    {
        public static ScreenOrientation orientation { get; set; }
        public static int sleepTimeout { set { } }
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
        public static float deltaTime { get; }
    }

    public class Input
    {
        public static Vector3 mousePosition { get; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }

    // ---------------------------------------------------------------- coroutines
    // (all four derive from YieldInstruction in Unity; nothing in src needs that base)
    public sealed class Coroutine { }
    public class AsyncOperation { }
    public sealed class WaitForSeconds
    {
        public WaitForSeconds(float seconds) { }
    }
    public sealed class WaitForEndOfFrame { }

    // ---------------------------------------------------------------- Android bridge
    public class AndroidJavaObject { }       // IDisposable in Unity; only a field type here

    // ---------------------------------------------------------------- attributes
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }
}
