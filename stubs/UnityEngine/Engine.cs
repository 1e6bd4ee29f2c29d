// Stand-in for Unity's player loop: the frame loop the host calls, callbacks, coroutines, Instantiate's copy and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float deltaTime = 0.02f;
        public static bool prefabMode;
        public static bool hasQuit;
        public static event Action onUpdate, onFrameEnd, onReset;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        static List<Behaviour> deferred;
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static Action pendingScene;

        public static Shader CreateShader(string name) => Shader.Register(name);

        public static void Reset()
        {
            foreach (var g in objects.ToList()) DestroyNow(g);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroys.Clear();
            deferred = null;
            pendingScene = null;
            hasQuit = false;
            Time.time = 0;
            Physics.Reset();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
            onReset?.Invoke();
        }

        public static void Step()
        {
            // Time advances by the fixed deltaTime on each step, and FixedUpdate runs exactly once
            // per step with that same step, unlike Unity, where frame time is measured and
            // FixedUpdate may run zero or several times in a frame.
            Time.deltaTime = Time.fixedDeltaTime = deltaTime;
            Time.time += deltaTime;
            var frame = behaviours.ToList();
            foreach (var b in frame)
                if (b.awoken && !b.started && b.IsLive)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            Run(frame, b => b.fixedUpdate);
            Physics.Step(Time.fixedDeltaTime);
            Run(frame, b => b.update);
            StepCoroutines();
            Guard(onUpdate);
            Run(frame, b => b.lateUpdate);
            StepDestroys();
            if (pendingScene != null) LoadScene();
            Guard(onFrameEnd);
        }

        static void Run(List<Behaviour> frame, Func<Behaviour, Action> pick)
        {
            foreach (var b in frame)
            {
                var a = pick(b);
                if (a != null && b.started && b.IsLive) Guard(a);
            }
        }

        static void Guard(Action a)
        {
            if (a == null) return;
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void LoadScene()
        {
            var build = pendingScene;
            pendingScene = null;
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            deferred = new List<Behaviour>();
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            var awake = deferred;
            deferred = null;
            foreach (var b in awake) Awake(b);
        }

        internal static void Created(Component c)
        {
            if (c is not Behaviour b || c.gameObject.isPrefab) return;
            behaviours.Add(b);
            b.update = Bind(b, "Update");
            b.fixedUpdate = Bind(b, "FixedUpdate");
            b.lateUpdate = Bind(b, "LateUpdate");
            Awake(b);
        }

        static void Awake(Behaviour b)
        {
            if (deferred != null) { deferred.Add(b); return; }
            if (b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.IsLive) Call(b, "OnEnable");
        }

        internal static void ActivationChanged(List<Behaviour> before, GameObject root)
        {
            if (root.isPrefab) return;
            var live = new HashSet<Behaviour>(before);
            foreach (var b in GameObject.Behaviours(root))
            {
                bool was = live.Contains(b);
                if (!b.awoken) { Awake(b); continue; }
                if (was == b.IsLive) continue;
                Call(b, was ? "OnDisable" : "OnEnable");
                if (was && !b.gameObject.activeInHierarchy) StopCoroutines(b);
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        static Action Bind(Behaviour b, string name)
        {
            var m = Find(b.GetType(), name);
            return m == null || m.GetParameters().Length > 0 ? null : (Action)Delegate.CreateDelegate(typeof(Action), b, m);
        }

        /// <summary>Calls a message on one behaviour; exceptions are logged and the frame goes on.</summary>
        internal static void Call(Behaviour b, string name, object arg = null)
        {
            var m = Find(b.GetType(), name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Send(Behaviour b, string name, object arg)
        {
            if (b.awoken && !b.destroyed) Call(b, name, arg);
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            // On an inactive GameObject the routine is returned without running and nothing is
            // logged, while Unity refuses to start it and logs an error.
            if (owner.gameObject.activeInHierarchy && Advance(c)) coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (var c in coroutines) if (c.owner == (Object)owner) c.stopped = true;
        }

        static void StepCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (!c.stopped && c.owner.gameObject.activeInHierarchy && !c.owner.destroyed && Time.time >= c.resumeAt - 1e-4f && Advance(c)) continue;
                if (c.stopped || c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); }
            }
        }

        /// <summary>
        /// Runs the coroutine to its next wait; false when it has finished. A CustomYieldInstruction is an
        /// IEnumerator, so it runs as a nested routine that yields null while it keeps waiting.
        /// </summary>
        static bool Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                bool more;
                try { more = c.stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; c.stack.Clear(); }
                if (c.stopped) break;
                if (!more) { if (c.stack.Count > 0) c.stack.Pop(); continue; }
                var y = c.stack.Peek().Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                // Any other yielded value, an AsyncOperation or a Coroutine included, resumes on
                // the next step here, whereas Unity waits for the operation to finish or the
                // coroutine to end.
                c.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0;
                return true;
            }
            c.done = true;
            return false;
        }

        // Destroy

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null)) destroys.Add((obj, Time.time + t));
        }

        static void StepDestroys()
        {
            var due = destroys.Where(d => d.time <= Time.time + 1e-4f).ToList();
            destroys.RemoveAll(d => due.Contains(d));
            foreach (var d in due) DestroyNow(d.obj);
        }

        /// <summary>
        /// No OnDisable or OnDestroy message reaches the destroyed behaviours here, unlike Unity,
        /// which calls them.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var t in g.transform.Tree().ToList())
                {
                    t.gameObject.destroyed = true;
                    foreach (var c in t.gameObject.components) c.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                g.transform.parent?.children.Remove(g.transform);
                behaviours.RemoveAll(b => b.destroyed);
            }
            else
            {
                obj.destroyed = true;
                if (obj is Behaviour b) behaviours.Remove(b);
                if (obj is Component c) c.gameObject.components.Remove(c);
            }
        }

        // Instantiate

        internal static GameObject Copy(GameObject source, Transform parent, bool worldPositionStays, Action<Transform> place)
        {
            var map = new Dictionary<object, object>();
            var wasDeferred = deferred;
            deferred = new List<Behaviour>();
            var root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && from is not Transform) CopyFields(from, (Component)pair.Value, map);
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            place?.Invoke(root.transform);
            var awake = deferred;
            deferred = wasDeferred;
            foreach (var b in awake) Awake(b);
            return root;
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) g.SetActive(false);
            var t = g.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            map[source] = g;
            map[source.transform] = t;
            foreach (var c in source.components.Where(c => c is not Transform && !c.destroyed))
            {
                var copy = c.GetType().Assembly == typeof(Engine).Assembly ? Clone(c) : (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (var c in g.components.Where(c => c is not Transform)) Created(c);
            foreach (var child in source.transform.children.ToList()) CopyTree(child.gameObject, map).transform.SetParent(t, false);
            return g;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static Component Clone(Component c)
        {
            var copy = (Component)memberwiseClone.Invoke(c, null);
            copy.id = Object.NextId();
            if (copy is Behaviour b) { b.awoken = b.started = false; b.update = b.fixedUpdate = b.lateUpdate = null; }
            copy.OnCopied();
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f) && Map(f.GetValue(from), map) is var v && v != skip) f.SetValue(to, v);
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        static readonly object skip = new object();

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is not IList && !value.GetType().IsValueType && value.GetType().Assembly == typeof(object).Assembly && value is not string) return skip;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            if (value is Object || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Map(item, map));
                return copy;
            }
            // Every field of a [Serializable] class is copied here, private ones included, and a
            // null field stays null, whereas Unity copies only public or [SerializeField] fields
            // and gives a null one a fresh instance.
            if (!value.GetType().IsValueType && value.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                var copy = Activator.CreateInstance(value.GetType(), true);
                foreach (var f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (Map(f.GetValue(value), map) is var v && v != skip) f.SetValue(copy, v);
                return copy;
            }
            // Structs land here and are copied as they are, even without [Serializable], which
            // Unity requires before it copies one.
            return value;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime { get; internal set; } = 0.02f;
    }

    public class YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal bool stopped, done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Always true, and persistentDataPath defaults to the working directory, where Unity gives
        /// a folder per application.
        /// </summary>
        public static bool isPlaying => true;
        public static string persistentDataPath { get; set; } = ".";
        /// <summary>
        /// Only sets a flag; Unity's Quit ends the player application.
        /// </summary>
        public static void Quit() { Engine.hasQuit = true; }
        internal static void Log(string message, string stack, LogType type) => logMessageReceived?.Invoke(message, stack, type);
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Log);
        public static void LogWarning(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Warning);
        public static void LogError(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Error);
        public static void LogException(Exception e) => Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
    }

    public enum KeyCode { None, LeftShift, UpArrow, DownArrow, LeftArrow, RightArrow, Space }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        internal static void Reset() => keys.Clear();
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, unlike Unity, which reports the actual window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class SelectionBaseAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            var build = scenes[name];
            Engine.pendingScene = () => { build(); op.isDone = true; };
            return op;
        }

        internal static void Reset() => scenes.Clear();
    }
}
