// Stand-in for the Unity engine (not Unity's code): the frame loop that runs the scripts, time, input,
// coroutines, scenes and resources, and Engine, through which the example and the tests play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.Windows.Speech;

namespace UnityEngine
{
    /// <summary>Not a Unity class: the stand-in's own controls, for the example and the tests.</summary>
    public static class Engine
    {
        /// <summary>Where Debug lines and what the player would see and hear go.</summary>
        public static Action<string> Output = Console.WriteLine;

        /// <summary>The level, 0 to 1, that the stand-in microphone hears.</summary>
        public static float microphoneLevel;

        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Scene> scenes = new List<Scene>();
        internal static readonly List<KeywordRecognizer> recognizers = new List<KeywordRecognizer>();
        internal static Scene active, target;
        internal static bool outside;
        internal static int building;
        internal static double clock;
        static readonly Scene kept = new Scene("DontDestroyOnLoad");
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> resources = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();
        static readonly List<(GameObject target, float due)> doomed = new List<(GameObject, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
        static int frame;
        static float fixedTime;
        static bool quiet;

        /// <summary>Registers how the scene of that name is built: the build makes its objects with new GameObject.</summary>
        public static void Scene(string name, Action build) => sceneBuilders[name] = build;

        /// <summary>Registers the prefab that Resources.Load answers for the path; it is built on the first load.</summary>
        public static void Resource(string path, Func<GameObject> build) => resources[path] = build;

        /// <summary>Builds objects outside every scene: never ticked, never found, copied by Instantiate.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            var saved = outside;
            outside = true;
            try { return build(); }
            finally { outside = saved; }
        }

        /// <summary>A phrase heard by the speech recognizer.</summary>
        public static void Hear(string phrase)
        {
            foreach (var recognizer in recognizers.ToArray()) recognizer.Hear(phrase.Trim());
        }

        /// <summary>Holds the key down for the next frame.</summary>
        public static void Press(KeyCode key) => Input.down.Add(key);

        public static void SetAxis(string name, float value) => Input.axes[name] = value;

        /// <summary>Runs frames of the given step for that many seconds of unscaled time.</summary>
        public static void Run(float seconds, float step = 1 / 60f)
        {
            for (double end = clock + seconds - 1e-4; clock < end && !quit;) Frame(step);
        }

        /// <summary>One frame: Start, FixedUpdate and triggers at fixed steps, Update, coroutines, then destruction.</summary>
        public static void Frame(float step = 1 / 60f)
        {
            frame++;
            clock += step;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Microphone.Record();
            Each(b => !b.started, b => { b.started = true; Call(b, "Start"); });
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                Each(b => b.started, b => Call(b, "FixedUpdate"));
                Triggers();
            }
            Each(b => b.started, b => Call(b, "Update"));
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.frame < frame && Time.time >= c.until) Step(c);
            coroutines.RemoveAll(c => c.done);
            Input.down.Clear();
            foreach (var d in doomed.Where(d => d.due <= Time.time).ToArray())
            {
                doomed.Remove(d);
                DestroyNow(d.target, true);
            }
        }

        /// <summary>Closes everything and forgets every registration, time and input: a new engine.</summary>
        public static void Reset()
        {
            quiet = true;
            while (objects.Count > 0) DestroyNow(objects[0], false);
            quiet = false;
            scenes.Clear();
            active = null;
            sceneBuilders.Clear();
            resources.Clear();
            loaded.Clear();
            doomed.Clear();
            coroutines.Clear();
            touching.Clear();
            recognizers.Clear();
            Input.axes.Clear();
            Input.down.Clear();
            Microphone.End(null);
            Time.time = Time.deltaTime = fixedTime = 0;
            Time.timeScale = 1;
            clock = frame = 0;
            microphoneLevel = 0;
            quit = false;
        }

        internal static void Say(string message, GameObject about = null)
        {
            if (!quiet && building == 0 && (about is null || !(about.scene is null))) Output?.Invoke(message);
        }

        static void Each(Func<Behaviour, bool> when, Action<Behaviour> act)
        {
            foreach (var b in objects.ToArray().SelectMany(g => g.components.OfType<Behaviour>()).ToArray())
                if (b.live && b.enabled && when(b)) act(b);
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy);

        internal static MethodInfo Method(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; found == null && t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[(type, name)] = found;
        }

        internal static void Call(Behaviour b, string name, params object[] args)
        {
            var method = Method(b.GetType(), name, args.Length);
            if (method != null) Guard(() => method.Invoke(b, args));
        }

        /// <summary>As in the engine, a script's exception is logged and the frame goes on.</summary>
        internal static void Guard(Action act)
        {
            try { act(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogError(e.GetType().Name + ": " + e.Message);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            // Returns null silently for an inactive object; Unity also refuses to start the
            // coroutine but logs an error.
            if (routine == null || !owner.gameObject.activeInHierarchy) return null;
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && (name == null || c.name == name))) c.done = true;
        }

        /// <summary>
        /// Only WaitForSeconds delays a coroutine here. Any other yielded value, such as null,
        /// WaitForEndOfFrame or a nested coroutine, resumes it on the next frame, whereas Unity
        /// waits for a nested coroutine to finish.
        /// </summary>
        static void Step(Coroutine c)
        {
            c.frame = frame;
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more) c.done = true;
            else c.until = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        internal static void SetScene(GameObject root, Scene scene)
        {
            foreach (var g in root.Tree())
            {
                if (g.scene is null && !(scene is null)) objects.Add(g);
                g.scene = scene;
            }
        }

        internal static void Keep(GameObject target) => SetScene(target, kept);

        internal static void Open(string name, bool single)
        {
            if (!sceneBuilders.TryGetValue(name, out var build)) throw new ArgumentException("Scene '" + name + "' is not registered");
            if (single)
                foreach (var open in scenes.ToArray()) Close(open);
            var scene = new Scene(name);
            scenes.Add(scene);
            if (single || active is null) active = scene;
            Say("scene opened " + name);
            var saved = (target, outside);
            (target, outside) = (scene, false);
            building++;
            try { build(); }
            finally { (target, outside) = saved; building--; }
            foreach (var root in objects.Where(g => g.scene == scene && g.transform.parent is null).ToArray()) root.Refresh();
        }

        internal static void Close(string name)
        {
            var scene = scenes.FirstOrDefault(s => s.name == name);
            if (!(scene is null)) Close(scene);
        }

        static void Close(Scene scene)
        {
            scenes.Remove(scene);
            if (active == scene) active = scenes.FirstOrDefault();
            Say("scene closed " + scene.name);
            var wasQuiet = quiet;
            quiet = true;
            for (GameObject left; (left = objects.FirstOrDefault(g => g.scene == scene)) != null;) DestroyNow(left, false);
            quiet = wasQuiet;
        }

        internal static GameObject Load(string path)
        {
            if (!loaded.TryGetValue(path, out var prefab) && resources.TryGetValue(path, out var build))
                loaded[path] = prefab = Prefab(build);
            return prefab;
        }

        /// <summary>Instantiate: copies the hierarchy with public fields, pointing references inside it at the copy's parts.</summary>
        internal static T Copy<T>(T original, Transform parent, (Vector3, Quaternion)? pose) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = Prefab(() => Clone(source, map));
            // Private script fields are not copied even when marked SerializeField, which Unity's
            // Instantiate copies. Public fields of other types, lists included, are shared by
            // reference unless they point into the copied hierarchy; only Object arrays are
            // cloned.
            foreach (var (from, to) in map.Where(p => p.Key is Component).Select(p => ((Component)p.Key, (Component)p.Value)))
                for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if ((field.IsPublic || t.Assembly == typeof(Engine).Assembly) && !field.IsDefined(typeof(NonSerializedAttribute)))
                            field.SetValue(to, Remap(field.GetValue(from), map));
            root.name = source.name + "(Clone)";
            var (position, rotation) = pose ?? (source.transform.position, source.transform.rotation);
            if (!(parent is null)) root.transform.SetParent(parent, false);
            if (pose != null || parent is null)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            SetScene(root, parent is null ? active : parent.gameObject.scene);
            Say("created " + root.name, root);
            root.Refresh();
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType()) { tag = source.tag, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !ReferenceEquals(c, source.transform)))
            {
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(component);
                map[c] = component;
            }
            foreach (var child in source.transform.children)
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (!(value is Object[] array)) return value;
            var copy = (Object[])array.Clone();
            for (int i = 0; i < copy.Length; i++) copy[i] = (Object)Remap(copy[i], map);
            return copy;
        }

        internal static void Destroy(GameObject target, float delay)
        {
            if (!(target is null)) doomed.Add((target, Time.time + delay));
        }

        /// <summary>OnDisable then OnDestroy, then the children that are still under it.</summary>
        static void DestroyNow(GameObject go, bool top)
        {
            if (go.destroyed || go.dying) return;
            go.dying = true;
            if (top) Say("destroyed " + go.name, go);
            var behaviours = go.components.OfType<Behaviour>().ToArray();
            foreach (var b in behaviours) b.Live(false);
            foreach (var b in behaviours.Where(b => b.awoken)) Call(b, "OnDestroy");
            foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject, false);
            go.transform.parent?.children.Remove(go.transform);
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            objects.Remove(go);
        }

        /// <summary>
        /// Only overlapping enabled spheres of active objects count. OnTriggerEnter goes to both
        /// sides with no need for a Rigidbody or an isTrigger flag, both of which Unity requires,
        /// and there is no OnTriggerStay or OnTriggerExit.
        /// </summary>
        static void Triggers()
        {
            var colliders = Colliders().ToArray();
            var now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                    if (Vector3.Distance(colliders[i].Centre, colliders[j].Centre) < colliders[i].radius + colliders[j].radius)
                        now.Add((colliders[i], colliders[j]));
            var entered = now.Where(p => !touching.Contains(p)).ToArray();
            touching = now;
            foreach (var (a, b) in entered)
            {
                Enter(a, b);
                Enter(b, a);
            }
        }

        static void Enter(Collider to, Collider other)
        {
            if (to == null || other == null) return;
            foreach (var b in to.gameObject.components.OfType<Behaviour>().ToArray())
                if (b.live) Call(b, "OnTriggerEnter", other);
        }

        internal static IEnumerable<SphereCollider> Colliders() =>
            Live().SelectMany(g => g.components.OfType<SphereCollider>()).Where(c => c.enabled);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal int frame;
        internal float until;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    /// <summary>
    /// Only Space is defined, so parsing any other key name fails, unlike Unity's full KeyCode
    /// enum.
    /// </summary>
    public enum KeyCode { Space = 32 }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>
        /// Returns the set value at once with no smoothing, and 0 for an axis that was never set,
        /// where Unity throws ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Output?.Invoke(message?.ToString());

        public static void LogWarning(object message) => Log("warning: " + message);

        public static void LogError(object message) => Log("error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// Only raises Engine.quit, which stops Engine.Run and the example's input loop, whereas
        /// Unity would close the player.
        /// </summary>
        public static void Quit()
        {
            Engine.quit = true;
            Engine.Say("application quit");
        }
    }

    public static class Resources
    {
        /// <summary>The prefab registered under the path with Engine.Resource, or null.</summary>
        public static Object Load(string path) => Engine.Load(path);
    }
}
