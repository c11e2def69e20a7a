// Stand-in for Unity's player loop (UnityEngine): the life cycle found by name through reflection,
// coroutines, the frame, scene loading through registered builders, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> running = new List<Coroutine>();
        internal static List<Func<bool>> tickers = new List<Func<bool>>();
        internal static bool buildingPrefab;
        internal static int frame, fixedCount;
        static Stack<List<MonoBehaviour>> held = new Stack<List<MonoBehaviour>>();
        static List<Object> destroyQueue = new List<Object>();
        static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingScene;
        internal static Scene activeScene;
        internal static bool quit;

        public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }
        public static void RegisterPrefab(string path, Func<GameObject> builder) { prefabBuilders[path] = builder; }

        /// <summary>Builds a prefab: objects made here belong to no scene and never run the life cycle.</summary>
        internal static GameObject BuildPrefab(Func<GameObject> builder)
        {
            bool was = buildingPrefab;
            buildingPrefab = true;
            try { return builder(); } finally { buildingPrefab = was; }
        }

        /// <summary>Ends every object and starts a new world: time 0, the given data folder, no scene.</summary>
        public static void Reset(string persistentDataPath)
        {
            foreach (var go in roots.ToArray()) DestroyNow(go);
            roots.Clear(); behaviours.Clear(); running.Clear(); tickers.Clear(); destroyQueue.Clear(); held.Clear();
            frame = 0; fixedCount = 0; pendingScene = null; quit = false; activeScene = new Scene();
            Input.keysDown.Clear();
            Random.rng = new System.Random(1);
            Application.persistentDataPathValue = persistentDataPath;
            PlayerPrefs.data = null;
            Physics2D.touching.Clear();
            SceneManager.Clear();
            Application.Clear();
        }

        /// <summary>The screen's size in pixels, 1920x1080 unless set.</summary>
        internal static void SetScreenSize(int width, int height)
        {
            Screen.widthValue = width;
            Screen.heightValue = height;
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            foreach (var r in roots.ToArray())
                foreach (var go in Walk(r.transform)) yield return go;
        }

        static IEnumerable<GameObject> Walk(Transform t)
        {
            yield return t.gameObject;
            foreach (var c in t.children.ToArray())
                foreach (var go in Walk(c)) yield return go;
        }

        // ---- life cycle ----

        internal static void Call(object target, string message, object arg = null)
        {
            var type = target.GetType();
            string key = type.FullName + "." + message;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                // The search climbs from the script's own type up to, but not including,
                // MonoBehaviour, and it settles on the first type that declares a match, so a
                // method declared on MonoBehaviour or above is never called.
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var candidate in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (candidate.Name == message && candidate.GetParameters().Length == (arg == null ? 0 : 1)) m = candidate;
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                var result = m.Invoke(target, arg == null ? null : new[] { arg });
                if (result is IEnumerator) StartCoroutine((MonoBehaviour)target, (IEnumerator)result);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void CallAll(GameObject go, string message, object arg)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour && ((MonoBehaviour)c).live) Call(c, message, arg);
        }

        internal static void LogException(Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

        internal static void Added(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            behaviours.Add(mb);
            if (c.go.isPrefab) return;
            if (held.Count > 0) held.Peek().Add(mb);
            else if (c.go.activeInHierarchy) Wake(mb);
        }

        static void Hold() { held.Push(new List<MonoBehaviour>()); }

        static void Release()
        {
            var list = held.Pop();
            if (held.Count > 0) { held.Peek().AddRange(list); return; }
            foreach (var mb in list)
                if (!mb.destroyed && mb.go.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (held.Count > 0) { held.Peek().Add(mb); return; }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed || !mb.go.activeInHierarchy) return;
            }
            if (mb.enabled && !mb.live)
            {
                mb.live = true;
                Call(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            foreach (var c in mb.coroutines.ToArray()) StopCoroutine(c);
            if (!mb.live) return;
            mb.live = false;
            Call(mb, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour && go.activeInHierarchy) Wake((MonoBehaviour)c);
            foreach (var child in go.transform.children.ToArray())
                if (child.go.activeSelfValue) Activate(child.go);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour) Sleep((MonoBehaviour)c);
            foreach (var child in go.transform.children.ToArray())
                if (child.go.activeSelfValue) Deactivate(child.go);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled) Wake(mb);
            else if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
        }

        // ---- destroy ----

        internal static void DestroyLater(Object o)
        {
            if (o != null && !destroyQueue.Contains(o)) destroyQueue.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed) return;
            var go = o as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                EndTree(go);
                var t = go.transform;
                if (t.parentValue != null) t.parentValue.children.Remove(t);
                else roots.Remove(go);
                return;
            }
            var c = o as Component;
            if (c != null)
            {
                End(c);
                c.go.components.Remove(c);
            }
            o.destroyed = true;
        }

        static void EndTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) End(c);
            foreach (var child in go.transform.children.ToArray()) EndTree(child.go);
            go.destroyed = true;
        }

        static void End(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                Sleep(mb);
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, Coroutine waiter = null)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = owner, waiter = waiter };
            running.Add(c);
            owner.coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
            c.owner.coroutines.Remove(c);
        }

        static void Step(Coroutine c)
        {
            if (c.done) return;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (c.done) return;
            if (!more)
            {
                StopCoroutine(c);
                if (c.waiter != null) Step(c.waiter);
                return;
            }
            var y = c.routine.Current;
            c.wait = y;
            c.waitFrame = frame;
            c.waitFixed = fixedCount;
            if (y is WaitForSeconds) c.waitUntil = Time.time + ((WaitForSeconds)y).seconds - 0.0001f;
            var child = y as Coroutine;
            if (child != null)
            {
                if (child.done) c.wait = null; else child.waiter = c;
            }
            else if (y is IEnumerator) StartCoroutine(c.owner, (IEnumerator)y, c);
        }

        static void StepWaiting(Func<Coroutine, bool> ready)
        {
            foreach (var c in running.ToArray())
                if (!c.done && ready(c)) Step(c);
        }

        // ---- the frame ----

        static void Each(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.live && !mb.destroyed) Call(mb, message);
        }

        static void RunStarts()
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.live && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
        }

        /// <summary>Runs one frame of 0.02 s game time.</summary>
        internal static void RunFrame()
        {
            frame++;
            RunStarts();
            // Exactly one FixedUpdate pass and one physics step run in each frame; Unity runs as
            // many fixed steps as the real elapsed time calls for, which can be none or several in
            // one frame.
            Each("FixedUpdate");
            fixedCount++;
            Physics2D.Step();
            StepWaiting(c => c.wait is WaitForFixedUpdate && c.waitFixed < fixedCount);
            RunStarts();
            Each("Update");
            foreach (var t in tickers.ToArray())
                if (!t()) tickers.Remove(t);
            StepWaiting(c => c.waitFrame < frame && !(c.wait is YieldInstruction || c.wait is IEnumerator)
                || c.wait is WaitForSeconds && Time.time >= c.waitUntil);
            Each("LateUpdate");
            GL.vertices.Clear();
            foreach (var cam in Camera.allCameras)
                foreach (var mb in cam.GetComponents<MonoBehaviour>())
                    if (mb.live) Call(mb, "OnPostRender");
            Each("OnGUI");
            StepWaiting(c => c.wait is WaitForEndOfFrame && c.waitFrame <= frame);
            Input.keysDown.Clear();
            // Objects handed to Destroy during the frame only go away here, after LateUpdate,
            // OnPostRender and OnGUI; Unity destroys them before rendering, so here they still
            // receive the rendering callbacks of the frame in which Destroy was called.
            ProcessDestroys();
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
                ProcessDestroys();
            }
        }

        internal static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < Math.Max(1, frames) && !quit; i++) RunFrame();
        }

        // ---- scenes ----

        internal static void LoadSceneLater(string name)
        {
            // An unknown scene name throws here, while Unity's LoadScene logs an error and loads
            // nothing.
            if (!sceneBuilders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' has no builder");
            pendingScene = name;
        }

        public static void LoadSceneNow(string name)
        {
            Action builder;
            if (!sceneBuilders.TryGetValue(name, out builder)) throw new ArgumentException("Scene '" + name + "' has no builder");
            foreach (var go in roots.ToArray())
                if (!go.kept) DestroyNow(go);
            activeScene = new Scene(name);
            Hold();
            try { builder(); } finally { Release(); }
            SceneManager.RaiseLoaded(activeScene);
        }

        // ---- Instantiate ----

        /// <summary>Copies the tree and every field, pointing references into the original at their copies.</summary>
        internal static Dictionary<object, object> Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            Hold();
            try
            {
                bool was = buildingPrefab;
                buildingPrefab = false;
                var copy = CopyTree(original.transform, parent, map, pairs);
                buildingPrefab = was;
                copy.name = original.name + "(Clone)";
                foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            }
            finally { Release(); }
            return map;
        }

        static GameObject CopyTree(Transform src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, src is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.activeSelfValue = src.go.activeSelfValue;
            var t = go.transform;
            if (parent != null) t.SetParent(parent, false);
            t.lpos = src.lpos; t.lrot = src.lrot; t.lscale = src.lscale;
            var rt = src as RectTransform;
            // Only the size and the pivot are carried over; Unity's Instantiate also copies every
            // other RectTransform value, such as the anchors.
            if (rt != null) { ((RectTransform)t).sizeDelta = rt.sizeDelta; ((RectTransform)t).pivot = rt.pivot; }
            map[src.go] = go;
            map[src] = t;
            foreach (var c in src.go.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                go.components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (var child in src.children) CopyTree(child, t, map, pairs);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            // Every instance field is copied, private and non-serialized ones and delegates
            // included; Unity's Instantiate copies only serialized fields and leaves the others at
            // their defaults.
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(dst, Remap(f.GetValue(src), map));
            if (src is Behaviour) ((Behaviour)dst).enabled = ((Behaviour)src).enabled;
            Added(dst);
        }

        internal static object Remap(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value == null) return null;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            var d = value as Delegate;
            if (d != null)
            {
                Delegate result = null;
                foreach (var part in d.GetInvocationList())
                    result = Delegate.Combine(result, part.Target != null && map.TryGetValue(part.Target, out mapped)
                        ? Delegate.CreateDelegate(part.GetType(), mapped, part.Method) : part);
                return result;
            }
            var ev = value as UnityEngine.Events.UnityEventBase;
            if (ev != null) return ev.CloneRemapped(map);
            if (value is string || value.GetType().IsValueType) return value;
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s, unlike Unity, where deltaTime follows the real frame
        /// time; time is the frame count times 0.02, so it only moves when RunFrame runs. With a
        /// frame count of 50, for example, time reads 1.0.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return Engine.frame * deltaTime; } }
    }
}
