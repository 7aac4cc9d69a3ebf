// Stand-in for Unity's player loop: sends Awake, OnEnable, Start, Update, OnDisable and OnDestroy
// as Unity does, runs coroutines and the main-thread SynchronizationContext, loads scenes, clones
// and destroys objects. Time, Input, Screen, Application, Debug, the yield instructions and
// SceneManagement live here too. Engine itself is not Unity API: it is what the host's part needs
// (advance frames, press a key, register a scene builder).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new();
        static readonly Dictionary<string, Action> scenes = new();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation operation)> pendingLoads = new();
        static readonly List<CoroutineState> coroutines = new();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new();
        static readonly MainThreadContext context = new();
        static List<Component> deferredWake;

        /// <summary>Registers the code that builds a scene, as a scene file would be loaded.</summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Holds a key down during the next frame.</summary>
        public static void PressKey(KeyCode key) => Input.next.Add(key);

        /// <summary>Runs one frame: scene loads, Start, Update, coroutines, awaited continuations.</summary>
        public static void Frame(float deltaTime)
        {
            EnsureContext();
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.down = new HashSet<KeyCode>(Input.next);
            Input.next.Clear();

            var loads = pendingLoads.ToList();
            pendingLoads.Clear();
            foreach (var load in loads)
            {
                LoadScene(load.name, load.mode);
                load.operation.Complete();
            }

            var behaviours = Find<MonoBehaviour>(false).ToList();
            foreach (MonoBehaviour b in behaviours)
                if (b && b.awoken && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (MonoBehaviour b in behaviours)
                if (b && b.started && b.isActiveAndEnabled) Send(b, "Update");

            foreach (CoroutineState state in coroutines.ToList())
            {
                if (!state.owner || !state.owner.gameObject.activeInHierarchy) state.done = true;
                else if (state.Ready()) Step(state);
            }
            coroutines.RemoveAll(s => s.done);

            context.Pump();
            Input.down.Clear();
        }

        internal static void EnsureContext()
        {
            if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
        }

        internal static void Register(GameObject go)
        {
            EnsureContext();
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject go in Subtree(child.gameObject)) yield return go;
        }

        /// <summary>Every live object, roots in creation order, children in sibling order.</summary>
        internal static IEnumerable<GameObject> AllObjects() =>
            objects.Where(o => o.transform.parent == null).ToList().SelectMany(Subtree);

        internal static IEnumerable<T> Find<T>(bool includeInactive) =>
            AllObjects().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>());

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
                if (go.GetComponent(required.m_Type0) == null) AddComponent(go, required.m_Type0);
            if (type == typeof(RectTransform)) return MakeRectTransform(go);
            var component = (Component)Activator.CreateInstance(type, true);
            component.go = go;
            go.components.Add(component);
            FillSerializedFields(component);
            component.Attached();
            if (deferredWake != null) deferredWake.Add(component);
            else if (go.activeInHierarchy) Wake(component);
            return component;
        }

        static RectTransform MakeRectTransform(GameObject go)
        {
            if (go.transform is RectTransform existing) return existing;
            Transform old = go.transform;
            var rect = new RectTransform { go = go, localPositionValue = old.localPositionValue, localRotationValue = old.localRotationValue, localScaleValue = old.localScaleValue };
            rect.parentTransform = old.parentTransform;
            if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rect;
            rect.children = old.children;
            foreach (Transform child in rect.children) child.parentTransform = rect;
            go.components[go.components.IndexOf(old)] = rect;
            go.transform = rect;
            return rect;
        }

        /// <summary>As Unity's serializer, a script never sees a null serialized array, list or string.</summary>
        static void FillSerializedFields(Component component)
        {
            foreach (FieldInfo field in SerializedFields(component.GetType()))
            {
                if (field.GetValue(component) != null || field.DeclaringType.Assembly == typeof(Engine).Assembly) continue;
                Type t = field.FieldType;
                if (t.IsArray) field.SetValue(component, Array.CreateInstance(t.GetElementType(), 0));
                else if (t == typeof(string)) field.SetValue(component, "");
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(component, Activator.CreateInstance(t));
            }
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Engine).Assembly))
                        yield return f;
        }

        static void Wake(Component c)
        {
            if (!c || !c.go.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c && c is Behaviour b && b.enabledFlag && !c.enableCalled && c.go.activeInHierarchy)
            {
                c.enableCalled = true;
                Send(c, "OnEnable");
            }
        }

        static void Sleep(Component c)
        {
            if (!c.enableCalled) return;
            c.enableCalled = false;
            Send(c, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (GameObject g in Subtree(go).ToList())
                foreach (Component c in g.components.ToList())
                    if (nowActive) Wake(c);
                    else Sleep(c);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.enabledFlag) Wake(b);
            else Sleep(b);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            var subtree = Subtree(go).ToList();
            foreach (GameObject g in subtree)
                foreach (Component c in g.components.ToList()) Sleep(c);
            subtree.Reverse();
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.components.ToList())
                {
                    if (c.awoken && !(c is Transform)) Send(c, "OnDestroy");
                    c.destroyed = true;
                }
                g.destroyed = true;
                objects.Remove(g);
            }
            go.transform.parentTransform?.children.Remove(go.transform);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is Transform) return;
            Sleep(c);
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
            c.go.components.Remove(c);
        }

        static void Send(Component c, string message)
        {
            Type type = c.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try { method.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        // ---- scenes -------------------------------------------------------------------------

        internal static AsyncOperation RequestLoad(string name, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            pendingLoads.Add((name, mode, operation));
            return operation;
        }

        static void LoadScene(string name, LoadSceneMode mode)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (GameObject root in objects.Where(o => o.transform.parent == null && !o.persistent).ToList())
                    if (!root.destroyed) DestroyGameObject(root);
            var loaded = deferredWake = new List<Component>();
            try { build(); }
            finally { deferredWake = null; }
            foreach (Component c in loaded) Wake(c);
        }

        // ---- cloning ------------------------------------------------------------------------

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var outer = deferredWake;
            var created = deferredWake = new List<Component>();
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
                copy.transform.SetParent(parent, false);
            }
            finally { deferredWake = outer; }
            if (outer != null) outer.AddRange(created);
            else foreach (Component c in created) Wake(c);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.go = copy;
                copy.components.Add(clone);
                deferredWake.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in SerializedFields(from.GetType()))
            {
                object value = field.GetValue(from);
                if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                else if (value is UnityEvent) value = Activator.CreateInstance(value.GetType());
                else if (value is Object[] array)
                {
                    var copy = (Object[])array.Clone();
                    for (int i = 0; i < copy.Length; i++)
                        if (copy[i] is not null && map.TryGetValue(copy[i], out Object m)) copy[i] = m;
                    value = copy;
                }
                field.SetValue(to, value);
            }
        }

        // ---- coroutines ---------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var state = new CoroutineState { owner = owner, handle = new Coroutine() };
            state.stack.Push(routine);
            Step(state);
            if (!state.done) coroutines.Add(state);
            return state.handle;
        }

        static void Step(CoroutineState state)
        {
            state.waitUntil = 0;
            state.operation = null;
            state.awaited = null;
            while (state.stack.Count > 0)
            {
                IEnumerator top = state.stack.Peek();
                if (!top.MoveNext())
                {
                    state.stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds wait: state.waitUntil = Time.time + wait.seconds; return;
                    case AsyncOperation operation: state.operation = operation; return;
                    case Coroutine coroutine: state.awaited = coroutine; return;
                    case IEnumerator nested: state.stack.Push(nested); continue;
                    default: return;
                }
            }
            state.done = state.handle.done = true;
        }

        sealed class CoroutineState
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new();
            public float waitUntil;
            public AsyncOperation operation;
            public Coroutine awaited;
            public Coroutine handle;
            public bool done;

            public bool Ready() => Time.time >= waitUntil && (operation == null || operation.isDone) && (awaited == null || awaited.done);
        }

        /// <summary>Runs await continuations on the main thread, during frames, as Unity's context does.</summary>
        sealed class MainThreadContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new();

            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
            /// <summary>
            /// Runs the callback at once on the calling thread. Unity's main-thread context does
            /// this only on the main thread; from any other thread it queues the callback and
            /// blocks until the main thread has run it.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);

            public void Pump()
            {
                for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--)
                {
                    try { item.callback(item.state); }
                    catch (Exception e) { Debug.LogError(e); }
                }
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
    public sealed class Coroutine : YieldInstruction { internal bool done; }

    public class AsyncOperation : YieldInstruction
    {
        readonly TaskCompletionSource<bool> completion = new();
        public bool isDone => completion.Task.IsCompleted;
        /// <summary>
        /// Progress goes straight from 0 to 1 when Frame builds the scene. Unity reports values in
        /// between while a load is under way.
        /// </summary>
        public float progress => isDone ? 1 : 0;
        internal void Complete() => completion.TrySetResult(true);
        public System.Runtime.CompilerServices.TaskAwaiter GetAwaiter() => ((Task)completion.Task).GetAwaiter();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new();
        internal static readonly HashSet<KeyCode> next = new();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Gives the same answer as GetKeyDown. A key sent with PressKey reads as held for one
        /// frame only, because Frame clears the set at the end of that frame. In Unity, GetKey
        /// stays true on every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => down.Contains(key);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size, whereas Unity reports the current window or display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>Where PlayerPrefs keeps its file; the host may point it elsewhere.</summary>
        public static string persistentDataPath { get; set; } = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EuroMoneyGame");

        /// <summary>As a built player does on quitting, the preferences are written first.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            // Only raises quitting, and the process keeps running, whereas a built Unity player
            // shuts down after quitting.
            quitting?.Invoke();
        }
    }

    public static class Debug
    {
        /// <summary>
        /// These three write a prefixed line to standard output, whereas Unity sends messages to
        /// its console and log file with their log type.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>The scene is built at the start of the next frame; the operation is then done.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            Engine.RequestLoad(sceneName, mode);
    }
}
