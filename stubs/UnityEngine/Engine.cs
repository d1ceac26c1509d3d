// Stand-in for the Unity player itself: scenes, frame loop, life cycle, coroutines, 2D triggers, cloning and host input (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal const int DontDestroyScene = -2;

        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static string DataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "data");
        public static int ExceptionCount { get; internal set; }
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> roots = new List<GameObject>();   // live roots, creation order
        internal static readonly List<Component> comps = new List<Component>();     // live components, creation order
        internal static int frame;
        internal static readonly List<string> guiLabels = new List<string>();
        internal static bool inGui, mouseHeld, escapeDown;
        internal static Vector3 mousePosition;

        private static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        private static readonly List<int> loaded = new List<int>();
        private static readonly List<KeyValuePair<int, LoadSceneMode>> loadQueue = new List<KeyValuePair<int, LoadSceneMode>>();
        private static readonly List<GameObject> destroyQueue = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static HashSet<(long, long)> overlaps = new HashSet<(long, long)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();
        private static List<Component> pendingAwake;
        private static int building = -1;
        private static bool assetMode, beforeEndOfFrame;     // beforeEndOfFrame: in a frame, before its WaitForEndOfFrame coroutines
        private static long nextId;

        internal static long NextId() => ++nextId;

        // ---------------- host API ----------------

        public static void RegisterScene(int buildIndex, string name, Action build) =>
            scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);

        public static GameObject Prefab(string name, Transform parent = null)
        {
            assetMode = true;
            var g = new GameObject(name);
            assetMode = false;
            if (parent != null)
            {
                g.tr.parentT = parent;
                parent.children.Add(g.tr);
            }
            return g;
        }

        public static void RegisterPrefab(string resourcesPath, GameObject prefab) => Resources.Prefabs[resourcesPath] = prefab;

        public static void Reset()
        {
            // Callbacks may make new objects (lazy singletons): destroy those too.
            for (int pass = 0; pass < 10 && roots.Count > 0; pass++)
            {
                foreach (GameObject g in roots.ToArray())
                {
                    DestroyNow(g);
                }
            }
            roots.Clear();
            comps.Clear();
            loaded.Clear();
            loadQueue.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            overlaps.Clear();
            guiLabels.Clear();
            pendingAwake = null;
            building = -1;
            beforeEndOfFrame = false;
            mouseHeld = escapeDown = false;
            mousePosition = Vector3.zero;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            Application.targetFrameRate = -1;
            ExceptionCount = 0;
            QuitRequested = false;
            Resources.Reset();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// Only PointerDown and then PointerUp entries are invoked, so PointerClick and every other
        /// EventTrigger entry never fire here, unlike a real tap in Unity.
        /// </summary>
        public static bool Click(string name, int index = 0)
        {
            GameObject g = Named(name, index);
            Image image = g?.GetComponent<Image>();
            if (g == null || (image != null && !image.raycastTarget))
            {
                return false;
            }
            bool invoked = false;
            Button button = g.GetComponent<Button>();
            if (button != null && button.enabled)
            {
                invoked = true;
                Guard(() => button.onClick.Invoke());
            }
            EventTrigger trigger = g.GetComponent<EventTrigger>();
            if (trigger != null)
            {
                var data = new PointerEventData();
                foreach (EventTriggerType type in new[] { EventTriggerType.PointerDown, EventTriggerType.PointerUp })
                {
                    foreach (EventTrigger.Entry entry in trigger.triggers.ToArray())
                    {
                        if (entry.eventID == type)
                        {
                            invoked = true;
                            Guard(() => entry.callback.Invoke(data));
                        }
                    }
                }
            }
            return invoked;
        }

        public static bool Slide(string name, float value)
        {
            Slider slider = Named(name, 0)?.GetComponent<Slider>();
            if (slider == null)
            {
                return false;
            }
            Guard(() => slider.value = value);
            return true;
        }

        public static void Touch(float x, float y)
        {
            mouseHeld = true;
            mousePosition = new Vector3(x, y, 0f);
        }

        public static void Release() => mouseHeld = false;

        public static void Back() => escapeDown = true;
        public static void PressGui(string label) => guiLabels.Add(label);

        public static List<KeyValuePair<string, string>> VisibleTexts()
        {
            var result = new List<KeyValuePair<string, string>>();
            foreach (GameObject g in Hierarchy())
            {
                foreach (Component c in g.components)
                {
                    if (c is Text t && t.enabled)
                    {
                        result.Add(new KeyValuePair<string, string>(g.name, t.text));
                    }
                }
            }
            return result;
        }

        private static GameObject Named(string name, int index)
        {
            foreach (GameObject g in Hierarchy())
            {
                if (g.name == name && index-- == 0)
                {
                    return g;
                }
            }
            return null;
        }

        // ---------------- hierarchy ----------------

        // Active objects of loaded scenes in hierarchy order (scenes in load order, DontDestroyOnLoad last).
        internal static List<GameObject> Hierarchy()
        {
            var result = new List<GameObject>();
            IEnumerable<GameObject> ordered = roots.Where(r => !r.destroyed && !r.unloaded)
                .OrderBy(r => r.scene == DontDestroyScene ? int.MaxValue : loaded.IndexOf(r.scene));
            foreach (GameObject r in ordered)
            {
                Walk(r, true, result);
            }
            return result;
        }

        private static void Walk(GameObject g, bool activeOnly, List<GameObject> result)
        {
            if (activeOnly && !g.selfActive)
            {
                return;
            }
            result.Add(g);
            foreach (Transform child in g.tr.children.ToArray())
            {
                Walk(child.go, activeOnly, result);
            }
        }

        private static List<GameObject> Subtree(GameObject g)
        {
            var list = new List<GameObject>();
            Walk(g, false, list);
            return list;
        }

        internal static void Created(GameObject g)
        {
            if (assetMode)
            {
                g.asset = true;
                return;
            }
            g.scene = building >= 0 ? building : loaded.Count > 0 ? loaded[0] : 0;
            roots.Add(g);
        }

        internal static void Added(Component c)
        {
            if (c.go.IsAsset)
            {
                return;
            }
            comps.Add(c);
            if (c.go.activeInHierarchy)
            {
                Activate(c);
            }
        }

        // Runs `change` (activation or re-parenting) and sends Awake/OnEnable/OnDisable to the objects whose activeInHierarchy changed.
        internal static void ChangeHierarchy(GameObject g, Action change)
        {
            List<GameObject> subtree = Subtree(g);
            bool[] before = subtree.Select(x => x.activeInHierarchy).ToArray();
            change();
            if (g.IsAsset || g.destroyed)
            {
                return;
            }
            for (int i = 0; i < subtree.Count; i++)
            {
                bool now = subtree[i].activeInHierarchy;
                if (now == before[i])
                {
                    continue;
                }
                foreach (Component c in subtree[i].components.ToArray())
                {
                    if (subtree[i].activeInHierarchy != now || c.IsDead)
                    {
                        continue;
                    }
                    if (now)
                    {
                        Activate(c);
                    }
                    else
                    {
                        Deactivate(c, true);
                    }
                }
            }
        }

        private static void Activate(Component c)
        {
            if (building >= 0)
            {
                pendingAwake.Add(c);
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour)
                {
                    Call(c, "Awake");
                }
            }
            if (c is Behaviour b && b.enabled && !b.enableCalled && !c.IsDead && c.go.activeInHierarchy)
            {
                b.enableCalled = true;
                if (c is MonoBehaviour)
                {
                    Call(c, "OnEnable");
                }
            }
        }

        private static void Deactivate(Component c, bool objectLevel)
        {
            if (c is Behaviour b && b.enableCalled)
            {
                b.enableCalled = false;
                if (c is MonoBehaviour)
                {
                    Call(c, "OnDisable");
                }
            }
            if (objectLevel)
            {
                foreach (Coroutine co in coroutines)
                {
                    if (co.owner == c)
                    {
                        co.done = true;
                    }
                }
                (c as Animator)?.Rewind();
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.IsDead || b.go.IsAsset || !b.awoken || !b.go.activeInHierarchy)
            {
                return;
            }
            if (b.enabled)
            {
                Activate(b);
            }
            else
            {
                Deactivate(b, false);
            }
        }

        // ---------------- destruction ----------------

        // The game destroys only GameObjects (null is ignored).
        internal static void Destroy(GameObject g)
        {
            if (!(g is null) && !g.destroyed && !destroyQueue.Contains(g))
            {
                destroyQueue.Add(g);
            }
        }

        private static void DestroyNow(GameObject g)
        {
            if (g.destroyed)
            {
                return;
            }
            List<GameObject> subtree = Subtree(g);
            foreach (GameObject x in subtree.Where(x => x.activeInHierarchy).ToList())
            {
                foreach (Component comp in x.components.ToArray())
                {
                    Deactivate(comp, true);
                }
            }
            foreach (GameObject x in subtree)
            {
                foreach (Component comp in x.components.ToArray())
                {
                    if (comp.awoken && comp is MonoBehaviour)
                    {
                        Call(comp, "OnDestroy");
                    }
                }
            }
            foreach (GameObject x in subtree)
            {
                x.destroyed = true;
            }
            if (g.tr.parentT != null)
            {
                g.tr.parentT.children.Remove(g.tr);
            }
            else
            {
                roots.Remove(g);
            }
        }

        // ---------------- scenes ----------------

        internal static void QueueLoad(int buildIndex, LoadSceneMode mode) =>
            loadQueue.Add(new KeyValuePair<int, LoadSceneMode>(buildIndex, mode));

        internal static int SceneIndex(string name)
        {
            foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in scenes)
            {
                if (s.Value.Key == name)
                {
                    return s.Key;
                }
            }
            Debug.LogError("Scene '" + name + "' is not registered");
            return -1;
        }

        internal static void Unload(int buildIndex)
        {
            if (!loaded.Remove(buildIndex))
            {
                return;
            }
            foreach (GameObject r in roots.ToArray())
            {
                if (r.scene == buildIndex && !r.unloaded)
                {
                    r.unloaded = true;
                    Destroy(r);
                }
            }
        }

        private static void Load(int buildIndex, LoadSceneMode mode)
        {
            if (!scenes.TryGetValue(buildIndex, out KeyValuePair<string, Action> scene))
            {
                Debug.LogError("Scene " + buildIndex + " is not registered");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (int s in loaded.ToArray())
                {
                    Unload(s);
                }
            }
            loaded.Add(buildIndex);
            pendingAwake = new List<Component>();
            building = buildIndex;
            Guard(scene.Value);
            building = -1;
            foreach (Component c in pendingAwake)
            {
                if (!c.IsDead && c.go.activeInHierarchy)
                {
                    Activate(c);
                }
            }
            pendingAwake = null;
        }

        // ---------------- frame ----------------

        private static bool Runs(Behaviour b) => !b.IsDead && b.awoken && b.enabled && b.go.activeInHierarchy;

        private static void Frame()
        {
            frame++;
            // Time never follows the wall clock, unlike Unity: each frame advances by
            // 1/targetFrameRate, or 1/30 s when no rate is set, so a rate of 60 with timeScale 0.5
            // gives deltaTime 1/120 and unscaledDeltaTime 1/60.
            float step = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
            Time.unscaledDeltaTime = step;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;

            beforeEndOfFrame = true;
            var requests = loadQueue.ToArray();
            loadQueue.Clear();
            foreach (KeyValuePair<int, LoadSceneMode> r in requests)
            {
                Load(r.Key, r.Value);
            }

            for (bool again = true; again;)
            {
                again = false;
                foreach (Component c in comps.ToArray())
                {
                    if (c.started || !(c is Behaviour b) || !(b is Animator ? !b.IsDead && b.go.activeInHierarchy : Runs(b)))
                    {
                        continue;
                    }
                    again = c.started = true;
                    if (c is Animator a)
                    {
                        a.Trigger("", false);
                    }
                    else if (c is MonoBehaviour)
                    {
                        Call(c, "Start");
                    }
                }
            }

            // Only Start, Update and OnGUI are sent; FixedUpdate and LateUpdate, which Unity also
            // calls, are never called here.
            EachBehaviour("Update");

            foreach (Component c in comps.ToArray())
            {
                if (c is Animator a && !a.IsDead && a.enabled && a.go.activeInHierarchy)
                {
                    a.PlayDue(frame);
                }
            }

            RunCoroutines(false);

            // Physics steps once per frame, after Update and coroutines and with no fixed
            // timestep, whereas Unity steps 2D physics in its fixed-update loop before Update.
            Physics();

            inGui = true;
            EachBehaviour("OnGUI");
            inGui = false;
            guiLabels.Clear();

            beforeEndOfFrame = false;
            RunCoroutines(true);

            while (destroyQueue.Count > 0)
            {
                GameObject o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            comps.RemoveAll(c => c.IsDead);
            coroutines.RemoveAll(c => c.done);

            escapeDown = false;
        }

        private static void EachBehaviour(string method)
        {
            foreach (Component c in comps.ToArray())
            {
                if (c is MonoBehaviour m && m.started && Runs(m))
                {
                    Call(m, method);
                }
            }
        }

        // ---------------- coroutines ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.IsDead || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.IsDead || !co.owner.go.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if ((co.wait is WaitForEndOfFrame) != endOfFrame || frame < co.resumeFrame)
                {
                    continue;
                }
                bool ready;
                switch (co.wait)
                {
                    case WaitForSeconds _:
                        ready = Time.time >= co.resumeTime - 1e-5f;
                        break;
                    case WaitUntil w:
                        ready = false;
                        try
                        {
                            ready = w.predicate();
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                            co.done = true;
                        }
                        break;
                    // Any other yield value, such as null or an AsyncOperation, resumes on the
                    // next frame; Unity holds an AsyncOperation until it completes.
                    default:
                        ready = true;
                        break;
                }
                if (ready && !co.done)
                {
                    Step(co);
                }
            }
        }

        private static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = y;
                co.resumeFrame = y is WaitForEndOfFrame && beforeEndOfFrame ? frame : frame + 1;
                if (y is WaitForSeconds w)
                {
                    co.resumeTime = Time.time + w.seconds;
                }
                return;
            }
        }

        // ---------------- physics ----------------

        private static void Physics()
        {
            foreach (Component c in comps.ToArray())
            {
                if (c is Rigidbody2D rb && !rb.IsDead && rb.go.activeInHierarchy)
                {
                    rb.transform.position += new Vector3(rb.velocity.x, rb.velocity.y, 0f) * Time.deltaTime;
                }
            }
            var colliders = new List<CircleCollider2D>();
            foreach (Component c in comps)
            {
                if (c is CircleCollider2D col && !col.IsDead && col.enabled && col.go.activeInHierarchy && !col.go.Root.unloaded)
                {
                    colliders.Add(col);
                }
            }
            var centres = colliders.Select(c => c.transform.position).ToArray();
            var now = new HashSet<(long, long)>();
            var enters = new List<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    float dx = centres[i].x - centres[j].x, dy = centres[i].y - centres[j].y, r = a.radius + b.radius;
                    // Any two enabled circle colliders on different objects count, with no
                    // isTrigger flag, layer check or Rigidbody2D needed as in Unity; touching
                    // exactly at the summed radius is not an overlap, e.g. radii 0.5 and 0.5 with
                    // centres 1 apart.
                    if (a.go == b.go || dx * dx + dy * dy >= r * r)
                    {
                        continue;
                    }
                    (long, long) key = (a.id, b.id);
                    now.Add(key);
                    if (!overlaps.Contains(key))
                    {
                        enters.Add((a, b));
                    }
                }
            }
            overlaps = now;
            // Only entries are reported: pairs that stop overlapping get no OnTriggerExit2D and
            // lasting ones no OnTriggerStay2D, both of which Unity sends.
            foreach ((CircleCollider2D a, CircleCollider2D b) in enters)
            {
                TriggerEnter(a.go, b);
                TriggerEnter(b.go, a);
            }
        }

        private static void TriggerEnter(GameObject g, Collider2D other)
        {
            foreach (Component c in g.components.ToArray())
            {
                // Disabled MonoBehaviours are skipped here, although Unity also sends trigger
                // messages to disabled scripts.
                if (c is MonoBehaviour m && !m.IsDead && m.enabled && g.activeInHierarchy)
                {
                    MethodInfo mi = Method(m.GetType(), "OnTriggerEnter2D", 1);
                    if (mi != null)
                    {
                        Invoke(m, mi, other);
                    }
                }
            }
        }

        // ---------------- reflection ----------------

        // The most derived method of that name and parameter count, private ones of base classes included.
        internal static MethodInfo Method(Type type, string name, int argc)
        {
            if (!methods.TryGetValue((type, name, argc), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null && t != typeof(Object); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
                }
                methods[(type, name, argc)] = found;
            }
            return found;
        }

        internal static void Call(Component c, string name)
        {
            MethodInfo m = Method(c.GetType(), name, 0);
            if (m != null)
            {
                // The return value is dropped, so an IEnumerator Start is never run as a coroutine
                // here, whereas Unity starts it as one.
                Invoke(c, m);
            }
        }

        private static void Invoke(Component c, MethodInfo m, params object[] args)
        {
            try
            {
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---------------- Instantiate ----------------

        internal static T Clone<T>(T original) where T : Object
        {
            // The game clones only GameObjects and components (prefabs).
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = (original as GameObject) ?? (original as Component).go;
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(source, null, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                CopyFields(p.Key, p.Value, map);
            }
            root.name = source.name + "(Clone)";
            Created(root);
            List<GameObject> subtree = Subtree(root);
            foreach (GameObject g in subtree)
            {
                comps.AddRange(g.components.Where(c => !(c is Transform)));
            }
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!c.IsDead && g.activeInHierarchy)
                    {
                        Activate(c);
                    }
                }
            }
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<object, object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(source.name, source.tr is RectTransform) { tag = source.tag, selfActive = source.selfActive };
            map[source] = g;
            foreach (Component c in source.components)
            {
                Component copy = c is Transform ? g.tr : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform))
                {
                    copy.go = g;
                    g.components.Add(copy);
                }
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            if (parent != null)
            {
                g.tr.parentT = parent.tr;
                parent.tr.children.Add(g.tr);
            }
            foreach (Transform child in source.tr.children)
            {
                CloneTree(child.go, g, map, pairs);
            }
            return g;
        }

        // Unity's serialized fields: public or [SerializeField], not [NonSerialized], not readonly, on the whole type chain.
        private static FieldInfo[] SerializedFields(Type type)
        {
            if (!serializedFields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))));
                }
                serializedFields[type] = fields = list.ToArray();
            }
            return fields;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                if (TryCopy(f.GetValue(source), map, out object value))
                {
                    f.SetValue(target, value);
                }
            }
        }

        private static bool TryCopy(object value, Dictionary<object, object> map, out object result)
        {
            result = value;
            // Every value type is copied as is, including structs that Unity would not serialize
            // because they lack [Serializable].
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object o)
            {
                result = map.TryGetValue(o, out object counterpart) ? counterpart : o;
                return true;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(TryCopy(array.GetValue(i), map, out object e) ? e : array.GetValue(i), i);
                }
                result = copy;
                return true;
            }
            // Any generic IList is copied, while Unity's serializer handles only arrays and
            // List<T> among collections.
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(TryCopy(item, map, out object e) ? e : item);
                }
                result = copy;
                return true;
            }
            // Dictionaries are copied entry by entry, though Unity does not serialize Dictionary
            // fields, so a Unity clone keeps only what its field initializer or constructor made.
            if (value is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry entry in dict)
                {
                    copy[entry.Key] = TryCopy(entry.Value, map, out object e) ? e : entry.Value;
                }
                result = copy;
                return true;
            }
            if (value is UnityEventBase ev)
            {
                var copy = (UnityEventBase)Activator.CreateInstance(value.GetType(), true);
                CopyFields(ev, copy, map);
                foreach (Delegate d in ev.calls)
                {
                    copy.calls.Add(d.Target is Object t && map.TryGetValue(t, out object bound)
                        ? Delegate.CreateDelegate(d.GetType(), bound, d.Method) : d);
                }
                result = copy;
                return true;
            }
            if (!(value is Delegate) && value.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
