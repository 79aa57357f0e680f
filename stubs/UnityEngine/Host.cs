// Stand-in for the Unity engine, host side (not Unity API): the build's scene list and loading,
// the frame loop, script messages, Invoke, coroutines, destroying and cloning, and input for the
// next frame. A program plays the engine's part through these members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public sealed class Scene
        {
            public string Name;
            public Action Build;
        }

        // The build's scene list: a name and a builder that creates the scene's objects.
        public static readonly List<Scene> Scenes = new List<Scene>();
        // Every error logged or thrown by a script, in order.
        public static readonly List<string> Errors = new List<string>();
        // What GUI.DrawTexture drew during the last frame's OnGUI.
        public static readonly List<KeyValuePair<Rect, Texture>> Drawn = new List<KeyValuePair<Rect, Texture>>();
        // Each URL that Application.OpenURL was asked to open.
        public static readonly List<string> OpenedURLs = new List<string>();
        public static int FrameCount { get; private set; }

        internal static double now;
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<GameObject> deferred = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly HashSet<Collider2D> hovered = new HashSet<Collider2D>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int deferDepth, invokeCount;
        internal static int pendingLoad = -1;

        class Invocation { public MonoBehaviour target; public string method; public double time; public int order; }
        class Routine { public MonoBehaviour owner; public IEnumerator body; public double wake; public int frame; }

        public static void AddScene(string name, Action build) => Scenes.Add(new Scene { Name = name, Build = build });

        // Drops every object, timer and input and puts the clock back to 0.
        public static void Reset()
        {
            foreach (GameObject go in live)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            live.Clear(); deferred.Clear(); destroyQueue.Clear(); invokes.Clear(); routines.Clear(); hovered.Clear();
            Errors.Clear(); Drawn.Clear(); OpenedURLs.Clear();
            deferDepth = 0; pendingLoad = -1; now = 0; FrameCount = 0;
            Time.deltaTime = 0;
            Input.Clear();
            Screen.width = 1024; Screen.height = 768;
            Cursor.visible = true;
            Application.loadedLevel = -1; Application.loadedLevelName = string.Empty; Application.isLoadingLevel = false;
            Physics2D.contacts.Clear();
        }

        // Loads the scene at this build index as the first one, as the engine does at launch.
        public static void Start(int index = 0) => LoadNow(index, true);

        // One frame: physics, mouse hover, Start and Update, due Invokes and coroutines,
        // animators, LateUpdate, OnGUI, then the frame's destroys and scene load.
        public static void Step(float deltaTime = 1f / 60f)
        {
            FrameCount++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            Physics2D.Step(deltaTime);
            UpdateHover();
            foreach (MonoBehaviour mb in Scripts())
                if (Runnable(mb) && !mb.started) { mb.started = true; Send(mb, "Start"); }
            foreach (MonoBehaviour mb in Scripts())
                if (Runnable(mb) && mb.started) Send(mb, "Update");
            RunInvokes();
            RunCoroutines();
            foreach (GameObject go in live.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is Animator a && a.isActiveAndEnabled && !go.waiting) a.Tick(deltaTime);
            foreach (MonoBehaviour mb in Scripts())
                if (Runnable(mb) && mb.started) Send(mb, "LateUpdate");
            // Unity calls OnGUI several times a frame, once per GUI event such as layout and
            // repaint; here each script gets it once, so Drawn holds a single pass.
            Drawn.Clear();
            foreach (MonoBehaviour mb in Scripts())
                if (Runnable(mb) && mb.started) Send(mb, "OnGUI");
            FlushDestroys();
            if (pendingLoad >= 0) LoadNow(pendingLoad, false);
            Input.EndFrame();
        }

        // Runs frames of the given length until the seconds have passed.
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = (int)Math.Round(seconds / deltaTime);
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        // Input for the next frame, at a world point seen by the main camera.
        public static void Click(Vector2 world) { Hover(world); Input.mouseUp = true; }
        public static void Hover(Vector2 world)
        {
            Camera cam = Camera.main;
            Input.mousePosition = cam ? cam.WorldToScreenPoint(world) : (Vector3)world;
            Input.mouseKnown = true;
        }
        public static void Key(KeyCode key) => Input.keysDown.Add(key);
        // The player resizes the window.
        public static void Resize(int width, int height) { Screen.width = width; Screen.height = height; }

        // Turns an object and its children into an asset (a prefab): out of the scene, never
        // updated, kept across loads, only cloned by Instantiate.
        public static GameObject MakeAsset(GameObject go)
        {
            go.isAsset = true;
            live.Remove(go);
            foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
            return go;
        }

        internal static GameObject[] LiveObjects() => live.ToArray();

        static IEnumerable<MonoBehaviour> Scripts()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in live.ToArray())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        static bool Runnable(MonoBehaviour mb) => mb && mb.awakened && mb.isActiveAndEnabled && !mb.gameObject.waiting;

        internal static void LogError(string message)
        {
            Errors.Add(message);
            Console.WriteLine("ERROR: " + message);
        }

        internal static void Report(Exception e) => LogError(e.ToString());

        // Calls a script's method by name, public or not, on its class or a base class.
        internal static bool Send(Component target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return false;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            return true;
        }

        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; found == null && t != null && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
            methods[(type, name, argc)] = found;
            return found;
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Report(e); }
        }

        // ---- objects coming and going ----

        internal static void Register(GameObject go)
        {
            live.Add(go);
            if (deferDepth > 0) { go.waiting = true; deferred.Add(go); }
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (!go.isAsset && !go.waiting && go.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!c.awakened)
            {
                c.awakened = true;
                if (c is MonoBehaviour) Send(c, "Awake");
            }
            if (!c || !c.gameObject.activeInHierarchy) return;
            if (c is MonoBehaviour mb && mb.enabled) Send(c, "OnEnable");
            c.OnActivated();
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c) Wake(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!c.awakened || !c) continue;
                if (c is MonoBehaviour mb && mb.enabled) Send(c, "OnDisable");
                c.OnDeactivated();
            }
            routines.RemoveAll(r => ReferenceEquals(r.owner.gameObject, go));
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeFlag == value) return;
            bool was = go.activeInHierarchy;
            go.activeFlag = value;
            if (go.isAsset || go.waiting || !go) return;
            bool isNow = go.activeInHierarchy;
            if (was && !isNow) Deactivate(go);
            else if (!was && isNow) Activate(go);
        }

        // Objects made between BeginDefer and EndDefer get Awake and OnEnable at EndDefer, in
        // creation order, once their fields are set: a scene being built, or a clone.
        static int BeginDefer() { deferDepth++; return deferred.Count; }

        static void EndDefer(int start)
        {
            deferDepth--;
            List<GameObject> batch = deferred.GetRange(start, deferred.Count - start);
            deferred.RemoveRange(start, batch.Count);
            foreach (GameObject go in batch) go.waiting = false;
            foreach (GameObject go in batch)
                foreach (Component c in go.components.ToArray())
                    if (go && !go.isAsset && go.activeInHierarchy && c && !c.awakened) Wake(c);
        }

        internal static void Destroy(Object obj)
        {
            if (!obj || obj.destroyPending) return;
            obj.destroyPending = true;
            destroyQueue.Add(obj);
        }

        static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
                go.destroyed = go.transform.destroyed = true;
                live.Remove(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.awakened && c is MonoBehaviour mb)
            {
                if (mb.enabled && c.gameObject.activeInHierarchy) Send(c, "OnDisable");
                Send(c, "OnDestroy");
            }
            c.OnDeactivated();
            c.destroyed = true;
        }

        // ---- Instantiate: the clone gets its own children and components; public and
        // [SerializeField] fields are copied, references into the original pointed at the clone.

        internal static GameObject Instantiate(GameObject original, Vector3? position, Quaternion? rotation)
        {
            int start = BeginDefer();
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(original, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            clone.name = original.name + "(Clone)";
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            EndDefer(start);
            return clone;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            go.activeFlag = original.activeFlag;
            map[original] = go;
            map[original.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.local = original.transform.local;
            go.transform.scale = original.transform.scale;
            go.transform.euler = original.transform.euler;
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in original.transform.children)
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Host).Assembly;
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    Type ft = f.FieldType;
                    bool list = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
                    // Fields of other reference types, such as a [Serializable] class, are left as
                    // the clone's constructor made them, whereas Unity deep-copies [Serializable]
                    // class fields.
                    if (ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || list || ft.IsArray)
                        f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList items && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in items) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        // ---- Invoke and coroutines, on the host's clock ----

        internal static void AddInvoke(MonoBehaviour target, string method, float delay) =>
            invokes.Add(new Invocation { target = target, method = method, time = now + delay, order = invokeCount++ });

        internal static void CancelInvoke(MonoBehaviour target, string method) =>
            invokes.RemoveAll(i => ReferenceEquals(i.target, target) && i.method == method);

        static void RunInvokes()
        {
            List<Invocation> due = invokes.Where(i => i.time <= now + 1e-6).OrderBy(i => i.time).ThenBy(i => i.order).ToList();
            foreach (Invocation i in due)
            {
                if (!invokes.Remove(i) || !i.target) continue;
                if (!Send(i.target, i.method))
                    LogError($"Trying to Invoke method: {i.target.GetType().Name}.{i.method} couldn't be called.");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var routine = new Routine { owner = owner, body = body };
            if (Advance(routine)) routines.Add(routine);
            return new Coroutine();
        }

        static bool Advance(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) return false;
            }
            catch (Exception e) { Report(e); return false; }
            r.frame = FrameCount + 1;
            // Only WaitForSeconds delays a coroutine; any other yielded value, a nested coroutine
            // included, resumes it next frame, whereas Unity waits for a nested coroutine to
            // finish.
            r.wake = r.body.Current is WaitForSeconds w ? now + w.seconds : 0;
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r) || FrameCount < r.frame || now + 1e-6 < r.wake) continue;
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                if (!Advance(r)) routines.Remove(r);
            }
        }

        // ---- scenes ----

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= Scenes.Count)
            {
                LogError($"Level {index} couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLoad = index;
            Application.isLoadingLevel = true;
        }

        static void LoadNow(int index, bool first)
        {
            pendingLoad = -1;
            foreach (GameObject go in live.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            FlushDestroys();
            hovered.Clear();
            Application.loadedLevel = index;
            Application.loadedLevelName = Scenes[index].Name;
            int start = BeginDefer();
            try { Scenes[index].Build(); }
            catch (Exception e) { Report(e); }
            finally { EndDefer(start); }
            FlushDestroys();
            Application.isLoadingLevel = false;
            if (!first)
                foreach (MonoBehaviour mb in Scripts())
                    if (Runnable(mb)) Send(mb, "OnLevelWasLoaded", index);
        }

        static void UpdateHover()
        {
            Camera cam = Camera.main;
            if (!Input.mouseKnown || !cam) return;
            // Every collider under the pointer, on any layer but 2, gets OnMouseEnter and later
            // OnMouseExit, whereas Unity sends mouse messages only to the nearest collider hit;
            // Host sends only these two, never OnMouseOver, OnMouseDown or OnMouseUp.
            var under = new HashSet<Collider2D>(Physics2D.CollidersAt(cam.ScreenToWorldPoint(Input.mousePosition), ~(1 << 2)), ReferenceEqualityComparer.Instance);
            foreach (Collider2D c in hovered.ToArray())
                if (!under.Contains(c)) { hovered.Remove(c); if (c) c.gameObject.SendMessage("OnMouseExit"); }
            foreach (Collider2D c in under)
                if (hovered.Add(c)) c.gameObject.SendMessage("OnMouseEnter");
        }
    }
}
