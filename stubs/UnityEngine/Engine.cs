// Stand-in for the Unity player loop, and the entry point of the start (stubs/Player) and the tests: scenes built
// from their root components (no scene files; serialized fields are filled with blank objects as the scene and its
// prefabs would have filled them), the life cycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), coroutines,
// simulated time (a fixed step per frame; only web requests are waited for in real time), Time and Debug.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        // Simulated seconds per frame.
        public const double FrameTime = 0.02;
        const int DefaultCount = 3, MaxDepth = 8;

        static readonly Dictionary<string, Type[]> scenes = new Dictionary<string, Type[]>();
        static readonly Dictionary<(Type, string, string), (int count, bool own, bool self, string under)> fieldSpecs = new Dictionary<(Type, string, string), (int, bool, bool, string)>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Task> tracked = new List<Task>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly MainThread mainThread = new MainThread();
        static readonly List<Type> filling = new List<Type>();
        static List<GameObject> born = new List<GameObject>();
        static int building, frame;
        static string nextScene;
        internal static string activeScene = "";

        // Exceptions thrown by life-cycle calls and coroutines (logged and swallowed, as Unity does).
        public static readonly List<Exception> Errors = new List<Exception>();

        // Raised by Application.OpenURL: the sign-in stand-in answers it.
        public static event Action<string> UrlOpened;

        public static IReadOnlyList<Component> Components => components.ToList();

        // Coroutines (those waiting on a web request among them), tracked tasks, a scene to load, work posted to the
        // main thread, components waiting for Start.
        public static int Pending
        {
            get
            {
                lock (tracked) tracked.RemoveAll(t => t.IsCompleted);
                return coroutines.Count + tracked.Count + mainThread.queue.Count
                    + (nextScene != null ? 1 : 0) + components.Count(c => c.alive && !c.started);
            }
        }

        public static void RegisterScene(string name, params Type[] rootComponentTypes) => scenes[name] = rootComponentTypes;

        // count: elements of an array or list field (0 leaves a single field null); own: a project MonoBehaviour field
        // gets a new object of its own instead of the scene's one; self: a GameObject field holds the component's own object;
        // under: each element sits under the same element of that field (a card's parts under its root).
        // scene: only in that scene (a scene's own setting comes before one for all scenes).
        public static void SetField(Type owner, string field, int count = 1, bool own = false, string scene = null, bool self = false, string under = null)
            => fieldSpecs[(owner, field, scene)] = (count, own, self, under);

        // A task (e.g. a sign-in stand-in's call) that RunUntilIdle waits for, as for a web request.
        public static void Track(Task task) { lock (tracked) tracked.Add(task); }

        // Delivers a deep link to the application on the next frame.
        public static void DeepLink(string url) => mainThread.Post(_ => Application.ActivateDeepLink(url), null);

        public static T FindComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        internal static T FindActive<T>() where T : Object => components.OfType<T>().FirstOrDefault(c => ((Component)(Object)c).gameObject.activeInHierarchy);

        public static void Reset()
        {
            foreach (GameObject go in objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            objects.Clear(); components.Clear(); coroutines.Clear(); born.Clear(); scenes.Clear(); fieldSpecs.Clear(); Errors.Clear();
            lock (tracked) tracked.Clear();
            while (mainThread.queue.TryDequeue(out _)) { }
            building = frame = 0;
            nextScene = null;
            activeScene = "";
            UrlOpened = null;
            SignInPage.Reset();
            Time.Reset();
            PlayerPrefs.DeleteAll();
            Application.Reset();
        }

        public static void RunFrame()
        {
            if (SynchronizationContext.Current != mainThread)
            {
                mainThread.thread = Thread.CurrentThread;
                SynchronizationContext.SetSynchronizationContext(mainThread);
            }
            frame++;
            Time.Advance(FrameTime);
            while (mainThread.queue.TryDequeue(out Action work)) Run(work);
            foreach (Component c in components.ToList())
                if (c.alive && !c.started && !c.destroyed) { c.started = true; Call(c, "Start"); }
            foreach (Component c in components.ToList())
                if (c.alive && c.started && !c.destroyed) Call(c, "Update");
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && co.frame < frame && Ready(co)) Step(co);
            if (nextScene != null) { string name = nextScene; nextScene = null; Load(name); }
            if (WaitingForReal()) Thread.Sleep(1);
        }

        // Runs frames until nothing is pending, for at most maxSeconds of game time (and of real time while a web
        // request or task is out). Update loops alone do not keep it running.
        public static void RunUntilIdle(float maxSeconds = 60f)
        {
            double end = Time.unscaled + maxSeconds - 1e-9;
            DateTime realEnd = DateTime.UtcNow.AddSeconds(maxSeconds);
            do RunFrame();
            while (Pending > 0 && (Time.unscaled < end || WaitingForReal() && DateTime.UtcNow < realEnd));
        }

        public static void RunFor(float seconds)
        {
            double end = Time.unscaled + seconds - 1e-9;
            while (Time.unscaled < end) RunFrame();
        }

        static bool WaitingForReal()
        {
            lock (tracked) if (tracked.Any(t => !t.IsCompleted)) return true;
            return coroutines.Any(c => c.wait == null || c.wait is AsyncOperation op && !op.isDone);
        }

        // ---- scenes ----

        internal static void LoadScene(string name) => nextScene = name;

        static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out Type[] roots))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && !go.kept && go.transform.parentTransform == null) Destroy(go);
            activeScene = name;
            building++;
            List<Component> made = roots.Select(t => AddComponent(new GameObject(t.Name), t, false)).ToList();
            foreach (Component c in made) Fill(c, c, 0);
            EndBuild();
        }

        internal static void Keep(Object target)
        {
            Transform t = TransformOf(target);
            while (t.parentTransform != null) t = t.parentTransform;
            t.gameObject.kept = true;
        }

        // ---- objects and life cycle ----

        static Transform TransformOf(object obj) => obj is GameObject go ? go.transform : ((Component)obj).transform;

        internal static void Born(GameObject go)
        {
            objects.Add(go);
            born.Add(go);
            if (building == 0) EndBuild(0);
        }

        internal static Component AddComponent(GameObject go, Type type, bool fill)
        {
            building++;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            components.Add(c);
            if (!born.Contains(go)) born.Add(go);
            if (fill) { filling.Add(type); Fill(c, c, 0); filling.Remove(type); }
            EndBuild();
            return c;
        }

        internal static Component AddBlank(GameObject go, Type type)
            => typeof(Component).IsAssignableFrom(type) && !type.IsAbstract ? AddComponent(go, type, true) : null;

        // Objects made while building wake up (Awake, OnEnable) once the outermost build is done, fields filled.
        static void EndBuild(int step = 1)
        {
            if ((building -= step) > 0) return;
            List<GameObject> woken = born;
            born = new List<GameObject>();
            foreach (GameObject go in woken) Refresh(go, false);
        }

        // Brings the components of go (and, deep, of its children) in line with its activity: Awake once active,
        // OnEnable/OnDisable as they come alive or leave; an inactive object's coroutines stop.
        internal static void Refresh(GameObject go, bool deep)
        {
            if (go == null || building > 0) return;
            bool on = go.activeInHierarchy;
            foreach (Component c in go.components.ToList())
            {
                if (c.destroyed) continue;
                if (on && !c.awoken) { c.awoken = true; Call(c, "Awake"); }
                bool alive = on && !c.destroyed && (!(c is Behaviour b) || b.enabled);
                if (alive && !c.alive) { c.alive = true; Call(c, "OnEnable"); }
                else if (!alive && c.alive) { c.alive = false; Call(c, "OnDisable"); }
                if (!on) StopCoroutines(c);
            }
            if (deep) foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject, true);
        }

        internal static void Destroy(Object obj)
        {
            if (!obj || obj is Transform) return;
            if (obj is GameObject go)
            {
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                End(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToList()) End(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void End(Component c)
        {
            if (c.alive) { c.alive = false; Call(c, "OnDisable"); }
            if (c.awoken) Call(c, "OnDestroy");
            StopCoroutines(c);
            c.destroyed = true;
            components.Remove(c);
        }

        static void SetParent(GameObject go, Transform parent)
        {
            if (parent == null) return;
            go.transform.parentTransform?.children.Remove(go.transform);
            go.transform.parentTransform = parent;
            parent.children.Add(go.transform);
        }

        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            if (!(original is GameObject) && !(original is Component)) return (T)original.Copy();
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            building++;
            GameObject clone = Clone(source, parent, map);
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform))
                    foreach (FieldInfo f in CopiedFields(from.GetType()))
                    {
                        object value = f.GetValue(from);
                        f.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                    }
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Behaviour from) ((Behaviour)pair.Value).on = from.on;
            EndBuild();
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { active = source.active };
            SetParent(go, parent);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = AddComponent(go, c.GetType(), false);
            foreach (Transform child in source.transform.children) Clone(child.gameObject, go.transform, map);
            return go;
        }

        // Serialized fields; an engine component's state is all its fields.
        static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly)
                        yield return f;
        }

        static void Call(Component c, string method)
        {
            (Type, string) key = (c.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = c.GetType(); m == null && t != typeof(Component); t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m != null) Run(() => m.Invoke(c, null));
        }

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                Exception error = e is TargetInvocationException { InnerException: Exception inner } ? inner : e;
                Errors.Add(error);
                Console.Error.WriteLine(error);
            }
        }

        // ---- filling serialized fields, as the scene and its prefabs would have ----

        // Unity's serialized fields: public or [SerializeField], not static, readonly or [NonSerialized]; base class first.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new Stack<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) chain.Push(t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))) yield return f;
        }

        // Plain data Unity serializes: primitives, enums, strings, [Serializable] classes and structs, engine value
        // types, and one-level arrays and lists of those.
        internal static bool IsData(Type t, bool element = false)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (t.IsArray) return !element && t.GetArrayRank() == 1 && IsData(t.GetElementType(), true);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return !element && IsData(t.GetGenericArguments()[0], true);
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(Object).Assembly) return t.IsValueType;
            return !t.IsAbstract && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsDataClass(Type t) => t.IsClass && t != typeof(string) && !t.IsArray && !IsList(t) && IsData(t, true);

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // target is a component or a plain-data object inside owner; new blank objects go under owner's object.
        // depth bounds nested plain data, as Unity's serializer does.
        static void Fill(object target, Component owner, int depth)
        {
            var taken = new HashSet<Object>();
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type type = f.FieldType;
                Type element = type.IsArray && type.GetArrayRank() == 1 ? type.GetElementType() : IsList(type) ? type.GetGenericArguments()[0] : null;
                bool isObject = typeof(Object).IsAssignableFrom(type), objects = element != null && typeof(Object).IsAssignableFrom(element);
                if (!isObject && !objects && !IsData(type)) continue;
                object value = f.GetValue(target);
                (int count, bool own, bool self, string under) spec = new[] { activeScene, null }.SelectMany(n => new[] { (target.GetType(), f.Name, n), (f.DeclaringType, f.Name, n) })
                    .Where(fieldSpecs.ContainsKey).Select(k => fieldSpecs[k]).DefaultIfEmpty((-1, false, false, null)).First();
                if (value is Object o ? o : value != null)
                {
                    if (value is Object existing) taken.Add(existing);
                    else if (IsDataClass(type) && depth < MaxDepth) Fill(value, owner, depth + 1);
                }
                else if (isObject)
                {
                    Object blank = spec.self ? owner.gameObject : spec.count == 0 ? null : Blank(type, owner, spec.own, taken, f.Name);
                    if (blank) taken.Add(blank);
                    f.SetValue(target, blank);
                }
                else if (type == typeof(string)) f.SetValue(target, "");
                else if (element != null)
                {
                    int count = spec.count >= 0 ? spec.count : objects ? DefaultCount : 0;
                    var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    for (int i = 0; i < count; i++)
                    {
                        object item = objects ? Blank(element, owner, true, null, f.Name + i) : NewData(element, owner, depth);
                        if (item != null) items.Add(item);
                    }
                    IList parents = spec.under == null ? null : (IList)target.GetType().GetField(spec.under).GetValue(target);
                    for (int i = 0; parents != null && i < items.Count && i < parents.Count; i++)
                        SetParent(TransformOf(items[i]).gameObject, TransformOf(parents[i]));
                    if (type.IsArray) { var array = Array.CreateInstance(element, items.Count); items.CopyTo(array, 0); f.SetValue(target, array); }
                    else f.SetValue(target, items);
                }
                else if (depth < MaxDepth && spec.count != 0) f.SetValue(target, NewData(type, owner, depth));
            }
        }

        // As Unity's serializer reads data: no [Serializable] class, array or list field is left null, deep.
        internal static void FillData(object target, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()).Where(f => f.FieldType != typeof(string) && IsData(f.FieldType)))
            {
                object value = f.GetValue(target);
                if (value == null && depth < MaxDepth)
                    f.SetValue(target, value = f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Create(f.FieldType));
                if (value is IList items) foreach (object item in items) { if (item != null && IsDataClass(item.GetType())) FillData(item, depth + 1); }
                else if (value != null && !f.FieldType.IsValueType) FillData(value, depth + 1);
            }
        }

        static object NewData(Type type, Component owner, int depth)
        {
            if (type == typeof(string)) return "";
            if (!IsDataClass(type)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            object data = Create(type);
            if (depth < MaxDepth) Fill(data, owner, depth + 1);
            return data;
        }

        // A blank object for a field: a project MonoBehaviour is the scene's one (unless own, or another field of the
        // same owner holds it), else a new object holding one; other components and GameObjects are new blank objects
        // under the owner, named after the field; engine assets are blank assets. ScriptableObjects (runtime data)
        // stay null, and so does a component of a type already being filled further up (no endless nesting).
        static Object Blank(Type type, Component owner, bool own, HashSet<Object> taken, string name)
        {
            if (type.IsAbstract || type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            bool project = type.Assembly != typeof(Object).Assembly;
            bool shared = project && typeof(MonoBehaviour).IsAssignableFrom(type) && !own;
            if (shared)
            {
                Component found = components.FirstOrDefault(c => type.IsInstanceOfType(c) && !taken.Contains(c));
                if (found != null) return found;
            }
            else if (filling.Contains(type)) return null;
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
                return project ? null : NewAsset(type, name);
            var go = new GameObject(shared ? type.Name : name);
            if (!shared) SetParent(go, owner.transform);
            if (type == typeof(GameObject)) return go;
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            building++;
            filling.Add(type);
            Component made = AddComponent(go, type, false);
            Fill(made, made, 0);
            filling.Remove(type);
            EndBuild();
            return made;
        }

        internal static Object NewAsset(Type type, string name)
        {
            var asset = (Object)Create(type);
            asset.name = name;
            return asset;
        }

        // As Unity's serializer makes objects: through the parameterless constructor if there is one.
        static object Create(Type type)
            => type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void StopCoroutines(Component owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner).ToList()) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case Coroutine inner: return inner.done;
                case WaitForSeconds _: return Time.scaled >= co.until - 1e-9;
                case WaitForSecondsRealtime _: return Time.unscaled >= co.until - 1e-9;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        // Runs the routine to its next yield and notes what it waits for.
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                co.frame = frame;
                bool more = false;
                Run(() => more = co.routine.MoveNext());
                if (!more) { Finish(co); return; }
                co.wait = co.routine.Current;
                switch (co.wait)
                {
                    case IEnumerator nested:
                        co.wait = StartCoroutine(co.owner, nested);
                        if (co.wait is Coroutine started && !started.done) return;
                        break;
                    case Coroutine inner:
                        if (!inner.done) return;
                        break;
                    case WaitForSeconds w: co.until = Time.scaled + w.seconds; return;
                    case WaitForSecondsRealtime r: co.until = Time.unscaled + r.seconds; return;
                    default: return;
                }
            }
        }

        internal static void OpenUrl(string url) => UrlOpened?.Invoke(url);

        // Unity's main-thread synchronization context: work posted or sent from other threads runs in the next frame.
        sealed class MainThread : SynchronizationContext
        {
            internal readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
            internal Thread thread;

            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == thread) { d(state); return; }
                using var done = new ManualResetEventSlim();
                queue.Enqueue(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }
    }

    // Simulated: each frame advances time by Engine.FrameTime (scaled by timeScale for time and deltaTime).
    public static class Time
    {
        internal static double scaled, unscaled;

        public static float time => (float)scaled;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup => (float)unscaled;
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(double step)
        {
            unscaledDeltaTime = (float)step;
            deltaTime = (float)step * timeScale;
            scaled += step * timeScale;
            unscaled += step;
        }

        internal static void Reset()
        {
            scaled = unscaled = deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }

    // Messages go to standard error.
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }
}
