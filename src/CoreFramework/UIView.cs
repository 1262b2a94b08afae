using System.Linq;
using UnityEngine;

namespace CoreFramework
{
    /// <summary>Base of every view: a component shown and hidden with its object.</summary>
    public class UIView : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void Start() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual void Show() { gameObject.SetActive(true); }
        public virtual void Hide() { gameObject.SetActive(false); }

        /// <summary>The controller of type T this view belongs to: on its object or a parent, else anywhere in the scene.</summary>
        public T ControllerInstance<T>() where T : UIController
        {
            return SceneLookup.Find<T>(transform);
        }
    }

    /// <summary>A view with one instance in the scene, found even while it is inactive.</summary>
    public class UIViewSingleton<T> : UIView where T : UIView
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (!_instance) _instance = SceneLookup.Find<T>(null);
                return _instance;
            }
        }
    }

    /// <summary>Base of the controllers that drive views.</summary>
    public class UIController : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void Start() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        /// <summary>The view of type T this controller drives: on its object or below it, else anywhere in the scene.</summary>
        public T ViewInstance<T>() where T : UIView
        {
            T view = GetComponentInChildren<T>(true);
            return view ? view : SceneLookup.Find<T>(null);
        }
    }

    static class SceneLookup
    {
        /// <summary>The first T on from or its parents, else the first T in the scene, active or not.</summary>
        public static T Find<T>(Transform from) where T : Component
        {
            for (Transform t = from; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c) return c;
            }
            return Resources.FindObjectsOfTypeAll<T>().FirstOrDefault();
        }
    }
}
