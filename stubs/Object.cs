// Stand-in for Unity's core object model (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour and the attributes the scripts carry. The life cycle itself runs in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = string.Empty;

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object o) { Engine.DestroyLater(o); }
        public static void DestroyObject(Object o) { Destroy(o); }
        public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }

        public static void DontDestroyOnLoad(Object o)
        {
            var go = o is Component ? ((Component)o).gameObject : o as GameObject;
            if (go != null) go.transform.root.gameObject.kept = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        /// <summary>
        /// worldPositionStays is ignored in this stub. In Unity, true keeps the copy's world
        /// position under the new parent.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object
        {
            var comp = original as Component;
            var go = comp != null ? comp.gameObject : (GameObject)(Object)original;
            var map = Engine.Clone(go, parent);
            return (T)map[original];
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.AllObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is T) return (T)(object)c;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isPrefab;
        internal bool kept;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            isPrefab = Engine.buildingPrefab;
            var t = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            t.go = this;
            components.Add(t);
            if (!isPrefab) Engine.roots.Add(this);
            foreach (var type in types)
                if (type != typeof(RectTransform)) AddComponent(type);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }

        internal bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (!t.go.activeSelfValue) return false;
                return !isPrefab && !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            if (was && !now) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>
        /// This stub gathers children whether they are active or not. Unity's call without
        /// includeInactive skips inactive GameObjects.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(transform, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, List<T> list)
        {
            foreach (var c in t.go.components)
                if (c is T) list.Add((T)(object)c);
            foreach (var child in t.children) Collect(child, list);
        }

        public static GameObject Find(string path)
        {
            bool fromRoot = path.StartsWith("/");
            var parts = path.Trim('/').Split('/');
            // Inactive objects can match here, unlike Unity, whose GameObject.Find returns only
            // active GameObjects.
            foreach (var go in Engine.AllObjects())
            {
                if (go.name != parts[0] || (fromRoot && go.transform.parent != null)) continue;
                var t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (t != null) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        /// <summary>
        /// includeInactive is ignored in this stub, and inactive children are always searched.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null && go.activeInHierarchy) Engine.EnabledChanged(mb);
            }
        }

        internal bool isActiveAndEnabled { get { return _enabled && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopCoroutine(Coroutine c)
        {
            if (c != null) Engine.StopCoroutine(c);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal Coroutine waiter;
        internal object wait;
        internal int waitFrame, waitFixed;
        internal float waitUntil;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// This stub does not keep the type, so adding a component adds none of the components it
        /// requires. Unity adds the required component as well.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
