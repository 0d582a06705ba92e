// Stand-in for the game engine's player loop: object lifecycle and messages, coroutines, the frame
// loop, scenes, time, input and resources. The host program drives it in place of the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, float at)> destroys = new List<(Object, float)>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int suspendWake, activeScene = -1, pendingScene = -1;

        /// <summary>Registers the next build scene; its builder creates the scene's objects.</summary>
        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
        internal static int SceneCount => scenes.Count;
        internal static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : null;
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        /// <summary>Removes every object, scene and pending work, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in Live().Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear(); scripts.Clear(); coroutines.Clear(); destroys.Clear(); scenes.Clear();
            activeScene = pendingScene = -1;
            SceneManager.sceneLoaded = null;
            Physics2D.autoSimulation = true;
            Time.timeScale = 1;
            Input.Clear();
        }

        /// <summary>Opens a scene at once, as the engine opens the first one.</summary>
        public static void Open(int index) { pendingScene = index; LoadPendingScene(); }

        /// <summary>Sends OnApplicationQuit to every script.</summary>
        public static void Quit() => Each(s => s.awoken, "OnApplicationQuit");

        public static void Frame()
        {
            Time.Advance();
            foreach (var s in scripts.Where(s => !s.started && Ready(s)).ToList()) { s.started = true; Send(s, "Start"); }
            if (Time.timeScale > 0)
            {
                // Exactly one FixedUpdate and one physics step run per frame in this stub; Unity
                // runs as many fixed steps as elapsed time needs, which may be none or several in
                // one frame.
                Each(IsRunning, "FixedUpdate");
                if (Physics2D.autoSimulation) Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Each(IsRunning, "Update");
            foreach (var c in coroutines.ToList()) Step(c);
            coroutines.RemoveAll(c => c.done);
            Each(IsRunning, "LateUpdate");
            foreach (var camera in Object.FindObjectsOfType<Camera>().Where(c => c.enabled))
                foreach (var s in camera.gameObject.components.OfType<MonoBehaviour>().Where(IsRunning).ToList())
                    Send(s, "OnRenderImage", new RenderTexture(), new RenderTexture());
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                if (d.target is GameObject go) DestroyNow(go); else DestroyComponent((Component)d.target);
            }
            LoadPendingScene();
            Input.EndFrame();
        }

        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

        static bool IsRunning(MonoBehaviour s) => s.started && Ready(s);
        static bool Ready(MonoBehaviour s) => !s.destroyed && !s.pendingDestroy && !s.gameObject.pendingDestroy && s.enabled && s.gameObject.activeInHierarchy;
        static void Each(Func<MonoBehaviour, bool> which, string message, params object[] args)
        {
            foreach (var s in scripts.Where(which).ToList()) if (which(s)) Send(s, message, args);
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed).ToList();

        internal static GameObject Root(Object target)
        {
            var t = target is GameObject go ? go.transform : ((Component)target).transform;
            while (t.parent != null) t = t.parent;
            return t.gameObject;
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = found;
        }

        /// <summary>Calls a message on a script if it has it; an exception is logged and the frame goes on, as in the engine.</summary>
        internal static void Send(MonoBehaviour script, string message, params object[] args)
        {
            var method = FindMethod(script.GetType(), message, args.Length);
            if (method == null) return;
            try { method.Invoke(script, args); }
            catch (TargetInvocationException e) { Console.WriteLine($"Exception in {script.GetType().Name}.{message}: {e.InnerException}"); }
        }

        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (var s in go.components.OfType<MonoBehaviour>().Where(s => s.awoken).ToList()) Send(s, message, args);
        }

        internal static void Wake(MonoBehaviour script)
        {
            if (!script.awoken) { script.awoken = true; Send(script, "Awake"); }
            if (script.enabled && !script.destroyed && script.gameObject.activeInHierarchy) Send(script, "OnEnable");
        }

        static IEnumerable<GameObject> Tree(GameObject go) => new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (was == go.activeInHierarchy || suspendWake > 0) return;
            foreach (var script in Tree(go).Where(g => g.activeInHierarchy == !was).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!was) Wake(script);
                else if (script.awoken && script.enabled) Send(script, "OnDisable");
            }
        }

        public static T Instantiate<T>(T original, (Vector3 position, Quaternion rotation)? place) where T : Object
        {
            var source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            suspendWake++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component).ToList()) CopyFields(pair.Key, pair.Value, map);
                copy.transform.position = place?.position ?? source.transform.position;
                copy.transform.rotation = place?.rotation ?? source.transform.rotation;
            }
            finally { suspendWake--; }
            if (copy.activeInHierarchy) ActiveChanged(copy, false);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.parent = parent;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
                map[c] = copy.AddComponent(c.GetType());
            foreach (var child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        // Copies what the engine would serialize: a script's public and [SerializeField] fields, all of an
        // engine component's own fields; references into the copied hierarchy point at the copy's objects.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).SetEnabledQuietly(b.enabled);
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (var t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))) && Copy(f.GetValue(from), map, out var value))
                        f.SetValue(to, value);
        }

        static bool Copy(object value, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object o) { result = map.TryGetValue(o, out var m) ? m : o; return true; }
            var type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) { Copy(array.GetValue(i), map, out var item); copy.SetValue(item, i); }
                result = copy;
                return true;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) { Copy(item, map, out var element); copy.Add(element); }
                result = copy;
                return true;
            }
            if (!type.IsDefined(typeof(SerializableAttribute)) || value is Delegate) return false;
            result = Activator.CreateInstance(type, true);
            CopyFields(value, result, map);
            return true;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null || obj.pendingDestroy) return;
            if (delay <= 0) obj.pendingDestroy = true;
            destroys.Add((obj, Time.time + delay));
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            bool wasActive = go.activeInHierarchy;
            foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            foreach (var c in go.components.ToList()) DestroyComponent(c, wasActive);
            go.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void DestroyComponent(Component c) => DestroyComponent(c, c.gameObject.activeInHierarchy);
        static void DestroyComponent(Component c, bool wasActive)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour s && s.awoken)
            {
                if (wasActive && s.enabled) Send(s, "OnDisable");
                Send(s, "OnDestroy");
                scripts.Remove(s);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
                if (c.waiting != null)
                {
                    bool ready = Time.frameCount > c.waitFrame && (c.waiting switch
                    {
                        WaitForSeconds _ => Time.time >= c.resumeAt,
                        WaitForSecondsRealtime _ => Time.realtimeSinceStartup >= c.resumeAt,
                        WaitUntil w => w.predicate(),
                        Coroutine other => other.done,
                        _ => true
                    });
                    if (!ready) return;
                    c.waiting = null;
                }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Console.WriteLine($"Exception in coroutine of {c.owner.GetType().Name}: {e}"); c.done = true; return; }
                if (!more) { c.stack.Pop(); c.done = c.stack.Count == 0; continue; }
                if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waiting = top.Current ?? new object();
                c.waitFrame = Time.frameCount;
                if (top.Current is WaitForSeconds s) c.resumeAt = Time.time + s.seconds;
                if (top.Current is WaitForSecondsRealtime r) c.resumeAt = Time.realtimeSinceStartup + r.seconds;
                return;
            }
        }

        static void LoadPendingScene()
        {
            if (pendingScene < 0) return;
            int index = pendingScene;
            pendingScene = -1;
            List<GameObject> leaving;
            while ((leaving = Live().Where(g => g.transform.parent == null && !g.dontDestroy).ToList()).Count > 0)
                foreach (var go in leaving) DestroyNow(go);
            destroys.RemoveAll(d => d.target.destroyed);
            activeScene = index;
            Console.WriteLine($"Scene {index} ({scenes[index].name}) loaded");
            var before = new HashSet<GameObject>(objects);
            suspendWake++;
            try { scenes[index].build(); }
            finally { suspendWake--; }
            foreach (var go in objects.Where(g => !before.Contains(g) && g.transform.parent == null).ToList())
                if (go.activeInHierarchy) ActiveChanged(go, false);
            SceneManager.sceneLoaded?.Invoke(SceneManager.GetActiveScene(), LoadSceneMode.Single);
            Each(s => s.awoken && Ready(s), "OnLevelWasLoaded", index);
        }
    }

    public static class Time
    {
        public static float deltaTime => fixedDeltaTime * timeScale;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        /// <summary>
        /// Each frame adds one fixed step, scaled for time and unscaled for realtimeSinceStartup,
        /// so no wall clock is read; in Unity both follow real elapsed time, and deltaTime is the
        /// measured frame time.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
            realtimeSinceStartup += fixedDeltaTime;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    /// <summary>Input as the host feeds it: the mouse's position and left button, and touches.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly List<Touch> touches = new List<Touch>();
        static bool button, buttonBefore;

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// Only the left button (0) is tracked here; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int which) => which == 0 && button;
        public static bool GetMouseButtonUp(int which) => which == 0 && buttonBefore && !button;

        public static void SetMouse(Vector2 position, bool pressed)
        {
            mousePosition = position;
            button = pressed;
        }

        internal static void EndFrame() => buttonBefore = button;
        internal static void Clear() { touches.Clear(); button = buttonBefore = false; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes that any code may overwrite; Unity reports the actual window size and allows
        /// no assignment.
        /// </summary>
        public static int width = 800;
        public static int height = 600;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        /// <summary>
        /// Draws nothing in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
    }

    /// <summary>Loads files from the Resources folder beside the program, by path without extension.</summary>
    public static class Resources
    {
        public static Object Load(string path, Type type)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Only an audio clip can load here; any other type gives null, where Unity loads any
            // asset type stored under Resources.
            if (file == null || type != typeof(AudioClip)) return null;
            var bytes = File.ReadAllBytes(file);
            // A WAV file: bytes per second at 28, the data chunk's size at 40.
            float length = BitConverter.ToInt32(bytes, 40) / (float)BitConverter.ToInt32(bytes, 28);
            return new AudioClip(Path.GetFileNameWithoutExtension(file), length);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name => Runtime.SceneName(buildIndex);
    }

    public static class SceneManager
    {
        public static Action<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCountInBuildSettings => Runtime.SceneCount;
        public static Scene GetActiveScene() => new Scene { buildIndex = Runtime.activeScene };
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Runtime.pendingScene = sceneBuildIndex;
        /// <summary>
        /// An unknown name gives -1, so no scene loads and nothing is logged; Unity logs an error
        /// that the scene is not in the build settings.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Runtime.pendingScene = Runtime.SceneIndex(sceneName);
    }
}
