// Stand-in for Unity's engine (UnityEngine.dll): the object registry, messages, the player loop, destroys and clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Transform> Roots = new List<Transform>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        static float fixedTimeLeft;

        internal static void AddRoot(Transform t) => Roots.Add(t);

        internal static void Walk(GameObject go, Action<GameObject> action)
        {
            action(go);
            foreach (var child in go.transform.children.ToArray())
                Walk(child.gameObject, action);
        }

        // ---- messages ----

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var cached))
                return cached;
            MethodInfo found = null;
            for (var t = type; t != null && found == null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            messages[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a message by name, as Unity does; an exception is logged and the loop goes on.</summary>
        internal static bool Send(Object target, string name, params object[] args)
        {
            var method = FindMessage(target.GetType(), name);
            if (method == null)
                return false;
            int count = method.GetParameters().Length;
            object[] callArgs = count == 0 ? null : args.Take(count).ToArray();
            try
            {
                var result = method.Invoke(target, callArgs);
                if (result is IEnumerator routine && target is MonoBehaviour behaviour)
                    behaviour.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void SendEnable(Behaviour b, bool enable)
        {
            if (b.enabledSent == enable)
                return;
            b.enabledSent = enable;
            Send(b, enable ? "OnEnable" : "OnDisable");
        }

        static void Wake(Component c)
        {
            if (c.destroyed)
                return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.destroyed)
                SendEnable(b, true);
        }

        // ---- components and activity ----

        internal static Component Attach(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            FillSerialized(c, 0);
            go.components.Add(c);
            if (c is Transform t)
                go.transformComponent = t;
            return c;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        /// <summary>Unity's serializer leaves no serialized string, array, list or serializable class null.</summary>
        internal static void FillSerialized(object target, int depth)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                var type = f.FieldType;
                if (f.GetValue(target) != null || type.IsValueType)
                    continue;
                object value = null;
                if (type == typeof(string))
                    value = string.Empty;
                else if (type.IsArray)
                    value = Array.CreateInstance(type.GetElementType(), 0);
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    value = Activator.CreateInstance(type);
                else if (depth < 7 && type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                    && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(type);
                    FillSerialized(value, depth + 1);
                }
                if (value != null)
                    f.SetValue(target, value);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(RectTransform) && go.transform is RectTransform)
                return go.transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && go.GetComponent(needed) == null)
                        go.AddComponent(needed);
            if (type == typeof(RectTransform))
                return ReplaceTransform(go);
            var c = Attach(go, type);
            if (go.activeInHierarchy)
                Wake(c);
            return c;
        }

        static RectTransform ReplaceTransform(GameObject go)
        {
            var old = go.transform;
            var rect = new RectTransform { owner = go };
            rect.CopyFrom(old);
            rect.parentTransform = old.parentTransform;
            var siblings = old.parentTransform != null ? old.parentTransform.children : Roots;
            siblings[siblings.IndexOf(old)] = rect;
            foreach (var child in old.children)
                child.parentTransform = rect;
            rect.children.AddRange(old.children);
            go.components[go.components.IndexOf(old)] = rect;
            go.transformComponent = rect;
            old.destroyed = true;
            return rect;
        }

        internal static void RefreshActive(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now != go.wasActive)
            {
                go.wasActive = now;
                foreach (var c in go.components.ToArray())
                {
                    if (now)
                        Wake(c);
                    else
                    {
                        if (c is Behaviour b)
                            SendEnable(b, false);
                        if (c is MonoBehaviour m)
                            m.StopAllCoroutines();
                    }
                }
            }
            foreach (var child in go.transform.children.ToArray())
                RefreshActive(child.gameObject);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if ((object)obj != null)
                pendingDestroys.Add(new KeyValuePair<Object, float>(obj, delay > 0 ? Time.time + delay : float.NegativeInfinity));
        }

        internal static void ProcessDestroys()
        {
            while (true)
            {
                var due = pendingDestroys.Where(p => p.Value <= Time.time).ToList();
                if (due.Count == 0)
                    return;
                pendingDestroys.RemoveAll(p => p.Value <= Time.time);
                foreach (var p in due)
                    DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Walk(go, all.Add);
                foreach (var o in all)
                    if (o.activeInHierarchy)
                        foreach (var b in o.components.OfType<Behaviour>().ToArray())
                            SendEnable(b, false);
                foreach (var o in all)
                    foreach (var c in o.components.ToArray())
                        DestroyComponent(c);
                foreach (var o in all)
                {
                    o.destroyed = true;
                    Objects.Remove(o);
                }
                go.transform.Detach();
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted: destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is Behaviour b && c.gameObject.activeInHierarchy)
                    SendEnable(b, false);
                DestroyComponent(c);
                c.owner.components.Remove(c);
            }
            else
            {
                Send(obj, "OnDestroy");
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed)
                return;
            if (c is MonoBehaviour m)
                m.StopAllCoroutines();
            if (c.awoken)
                Send(c, "OnDestroy");
            c.destroyed = true;
        }

        // ---- clone ----

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            foreach (var pair in map)
                if (pair.Key is Transform t)
                    ((Transform)pair.Value).CopyFrom(t);

            var ct = clone.transform;
            if (parent != null)
                ct.AttachTo(parent, false);
            if (position.HasValue)
                ct.SetPositionAndRotation(position.Value, rotation.Value);
            else if (parent == null || worldStays)
                ct.SetPositionAndRotation(source.transform.position, source.transform.rotation);
            RefreshActive(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.SetActiveSilently(source.activeSelf);
            go.wasActive = false;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform) && !c.destroyed))
                map[c] = Attach(go, c.GetType());
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.AttachTo(go.transform, false);
            return go;
        }

        static readonly Type[] plainTypes = { typeof(string), typeof(decimal) };

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            // A delegate held in a serialized field is passed to the clone by reference here.
            // Unity does not serialize delegate fields, so its clone keeps whatever its own
            // initializer gives.
            if (type.IsPrimitive || type.IsEnum || plainTypes.Contains(type) || value is Delegate)
                return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            if (value is Events.UnityEventBase ev)
                return ev.CloneFor(map);
            // An object of a class without Serializable is shared by the original and the clone
            // here. Unity does not serialize such a field, so its clone keeps the value its own
            // field initializer gives.
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false))
                return value;
            var obj = Activator.CreateInstance(type, true);
            CopyFields(value, obj, map);
            return obj;
        }

        // ---- the player loop ----

        static IEnumerable<Component> LiveComponents() =>
            Objects.ToArray().SelectMany(o => o.components.ToArray()).Where(c => !c.destroyed && c.gameObject.activeInHierarchy);

        static IEnumerable<Behaviour> Running() =>
            LiveComponents().OfType<Behaviour>().Where(b => b.enabled && b.awoken && !b.destroyed);

        static void RunStart(Behaviour b)
        {
            if (b.started)
                return;
            b.started = true;
            Send(b, "Start");
        }

        internal static void RunFrame(float seconds)
        {
            frame++;
            Time.Advance(seconds);
            MainThread.Scheduler.RunQueued();
            foreach (var b in Running().ToList())
                if (b.isActiveAndEnabled)
                    RunStart(b);
            fixedTimeLeft += Time.deltaTime;
            // Fixed steps run for all the owed time, however long the frame. A 1-second frame at a
            // fixedDeltaTime of 0.02 gives 50 FixedUpdate rounds, whereas Unity caps the owed time
            // with Time.maximumDeltaTime.
            while (Time.fixedDeltaTime > 0 && fixedTimeLeft >= Time.fixedDeltaTime)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                foreach (var b in Running().Where(b => b.started).ToList())
                    if (b.isActiveAndEnabled)
                        Send(b, "FixedUpdate");
            }
            Physics.Step(Time.deltaTime);
            // Pointer input for the frame is taken only after FixedUpdate and the physics step, so
            // FixedUpdate sees the previous frame's pointer. Unity updates input at the start of
            // the frame, ahead of FixedUpdate.
            Input.ProcessEvents();
            foreach (var b in Running().ToList())
                if (b.isActiveAndEnabled && !b.destroyed)
                {
                    RunStart(b);
                    Send(b, "Update");
                }
            // Coroutines resume after Update, as in Unity, but this loop never sends LateUpdate,
            // which Unity calls after them.
            foreach (var m in LiveComponents().OfType<MonoBehaviour>().ToList())
                foreach (var c in m.coroutines.ToList())
                    if (c.lastStep != frame && c.IsReady)
                        c.Step();
            Physics.Visibility();
            // OnGUI is sent once per frame here. Unity calls it at least twice per frame, for the
            // layout and repaint events, and again for each input event.
            foreach (var b in Running().ToList())
                if (b.isActiveAndEnabled)
                    Send(b, "OnGUI");
            ProcessDestroys();
            SceneManagement.SceneManager.ProcessPending();
        }

        internal static void SendToAll(string message, params object[] args)
        {
            foreach (var b in Running().ToList())
                if (b.isActiveAndEnabled)
                    Send(b, message, args);
        }

        internal static void Reset()
        {
            foreach (var go in Objects.ToArray())
                if (go.transform.parent == null)
                    DestroyNow(go);
            Objects.Clear();
            Roots.Clear();
            pendingDestroys.Clear();
            fixedTimeLeft = 0;
            frame = 0;
        }
    }

    /// <summary>
    /// The player's main thread: the game's code runs in its tasks, so a task continued from the
    /// game's code (ContinueWith) comes back to the main thread at the start of the next frame.
    /// </summary>
    internal sealed class MainThread : TaskScheduler
    {
        internal static readonly MainThread Scheduler = new MainThread();
        readonly Queue<Task> queue = new Queue<Task>();

        protected override void QueueTask(Task task)
        {
            lock (queue)
                queue.Enqueue(task);
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => TryExecuteTask(task);

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (queue)
                return queue.ToArray();
        }

        internal void RunQueued()
        {
            Task[] batch;
            lock (queue)
            {
                batch = queue.ToArray();
                queue.Clear();
            }
            foreach (var task in batch)
                TryExecuteTask(task);
        }

        internal void Run(Action action)
        {
            var task = new Task(action);
            task.RunSynchronously(this);
            if (task.Exception != null)
                ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
        }

        internal void Clear()
        {
            lock (queue)
                queue.Clear();
        }
    }

    /// <summary>
    /// The host hook: not Unity API. What the Unity player does around the game's scripts: runs
    /// frames, feeds the pointer, focus and network, registers scenes and Resources, and resets the
    /// engine for tests.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Frame(float seconds = 1f / 60f) => Run(() => Engine.RunFrame(seconds));

        public static void Frames(int count, float seconds = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
                Frame(seconds);
        }

        /// <summary>Runs code on the player's main thread, as a script of the scene would run.</summary>
        public static void Run(Action action) => MainThread.Scheduler.Run(action);

        public static void PointerDown(float x, float y) => Input.Queue(0, new Vector3(x, y, 0));
        public static void PointerMove(float x, float y) => Input.Queue(1, new Vector3(x, y, 0));
        public static void PointerUp() => Input.Queue(2, Vector3.zero);

        /// <summary>Sends OnApplicationFocus to every running behaviour.</summary>
        public static void Focus(bool focus) => Run(() => Engine.SendToAll("OnApplicationFocus", focus));

        public static void SetReachability(NetworkReachability reachability) => Application.reachability = reachability;

        public static void SetPersistentDataPath(string path)
        {
            Application.persistentPath = path;
            PlayerPrefs.Reload();
        }

        public static void SetScreen(int width, int height, float dpi)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.dpi = dpi;
        }

        /// <summary>Registers the builder of the scene with this build index.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build) =>
            SceneManagement.SceneManager.builders[buildIndex] = new KeyValuePair<string, Action>(name, build);

        /// <summary>Loads a scene at once, as the player does with the first scene.</summary>
        public static void LoadScene(int buildIndex) => Run(() => SceneManagement.SceneManager.Load(buildIndex));

        /// <summary>Activates a loaded scene's objects: all are active before the first of them wakes, as in a scene load.</summary>
        public static void Activate(IEnumerable<GameObject> objects)
        {
            var all = objects.ToList();
            foreach (var go in all)
                go.SetActiveSilently(true);
            foreach (var go in all)
                Engine.RefreshActive(go);
        }

        /// <summary>Registers a GameObject that Resources.Load finds under this path.</summary>
        public static void RegisterResource(string path, Object asset) => Resources.registered[path] = asset;

        /// <summary>Removes every object, scene and static state of the engine.</summary>
        public static void Reset()
        {
            Engine.Reset();
            MainThread.Scheduler.Clear();
            SceneManagement.SceneManager.ResetAll();
            Resources.registered.Clear();
            Time.ResetAll();
            Input.ResetAll();
            Physics.ResetAll();
            Application.ResetAll();
            AudioListener.volume = 1;
            PlayerPrefs.Reload();
        }
    }
}
