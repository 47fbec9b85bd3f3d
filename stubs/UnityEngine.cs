// Stand-in for the Unity engine, not Unity itself: only the members that the game's scripts call,
// with Unity's behaviour where the game relies on it. Engine is the host's part: it builds an empty
// world, sets the scene going and runs its frames. Nothing is drawn and no sound is played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // False once destroyed, as Unity's own null check.
        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, null);

        /// <summary>
        /// The rotation argument is ignored here, whereas Unity gives the clone that rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Engine.Clone(original, parent, position);

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        internal Object Copy() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, dying;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { go = this };
            components.Add(component);
            if (activeInHierarchy) Engine.ActiveChanged(this);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        internal virtual Component CloneFor(GameObject owner) { var copy = (Component)Copy(); copy.go = owner; return copy; }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field here, so changing it calls neither OnEnable nor OnDisable, both of
        /// which Unity calls; the frame loop only skips scripts that are disabled.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public static void print(object message) => Console.Error.WriteLine(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (MonoBehaviour)base.CloneFor(owner);
            copy.awoken = copy.started = copy.live = false;
            return copy;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double wakeTime;
        internal int wakeFrame;
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Parent rotation and scale are ignored here: world position is the parent's world
        /// position plus localPosition, whereas Unity applies the parent's full transform.
        /// </summary>
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        // Keeps the world position, as Unity's SetParent does by default.
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            bool was = go.activeInHierarchy;
            Attach(newParent);
            position = world;
            if (was != go.activeInHierarchy) Engine.ActiveChanged(go);
        }

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        // Approximately equal, as in Unity.
        public static bool operator ==(Vector3 a, Vector3 b) { var d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float distance = d.magnitude;
            if (distance <= maxDistanceDelta || distance == 0) return target;
            return current + d * (maxDistanceDelta / distance);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector2Int
    {
        public int x, y;
        public Vector2Int(int x, int y) { this.x = x; this.y = y; }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int Abs(int value) => Math.Abs(value);
        public static float Abs(float value) => Math.Abs(value);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    }

    public static class Random
    {
        /// <summary>
        /// The generator is seeded with 0 here, and again on each Engine.Reset, so every run draws
        /// the same numbers; Unity seeds its generator differently on each launch.
        /// </summary>
        internal static System.Random source = new System.Random(0);
        // The maximum is excluded.
        public static int Range(int min, int max) => max <= min ? min : source.Next(min, max);
    }

    // Kept in memory, and in the file that the host names so that they outlive a run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string file;

        public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;

        /// <summary>
        /// The whole file is rewritten on every SetInt, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            values[key] = value;
            if (file != null) File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
        }

        // The host's call: where the values live (null: memory only); reads what the file holds.
        public static void UseFile(string path)
        {
            file = path;
            values.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                int at = line.LastIndexOf('=');
                if (at > 0 && int.TryParse(line.Substring(at + 1), out int value)) values[line.Substring(0, at)] = value;
            }
        }
    }

    public enum KeyCode { LeftArrow, RightArrow, UpArrow, DownArrow, Z, X, Q }

    public class Compass
    {
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        public static Compass compass { get; } = new Compass();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        // The host's calls: a key goes down, or up.
        public static void Press(KeyCode key) { if (held.Add(key)) pressed.Add(key); }
        public static void Release(KeyCode key) => held.Remove(key);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// This takes the first Camera on any active object, in the order the objects were created,
        /// without checking the MainCamera tag or whether the camera is enabled; Unity requires
        /// both.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    // A named blank placeholder: there is no art.
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool enabled = true;
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
        // Placeholder clips last one second.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { length = 1 };
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    // There is no sound device: a source only holds what it plays.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public AudioClip lastPlayed;
        public void Play() => lastPlayed = clip;
        public void PlayOneShot(AudioClip one) => lastPlayed = one;
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        /// <summary>
        /// This is a fixed value here, whereas Unity reports the platform the player actually runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        // There is no browser: the address is printed.
        public static void OpenURL(string url) => Console.WriteLine("open " + url);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    // The host's side of the engine: the world, its frames, and what they run.
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> routines = new List<Coroutine>();
        static List<GameObject> doomed = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static double fixedTime;
        static double time;
        static int frame;

        // An empty world, as loading a scene starts from; nothing wakes until Begin.
        public static void Reset()
        {
            objects = new List<GameObject>();
            routines = new List<Coroutine>();
            doomed = new List<GameObject>();
            DG.Tweening.DOTween.tweens.Clear();
            Input.held.Clear();
            Input.pressed.Clear();
            Random.source = new System.Random(0);
            Time.timeScale = 1;
            time = fixedTime = 0;
            frame = 0;
            loading = true;
        }

        // The scene is built: what is active wakes, parents before children, and starts.
        public static void Begin()
        {
            loading = false;
            foreach (var root in objects.Where(o => o.transform.parent == null).ToList())
                if (root.activeInHierarchy) ActiveChanged(root);
            Start();
        }

        static void Start()
        {
            foreach (var script in Live()) if (!script.started) { script.started = true; Call(script, "Start"); }
        }

        // One frame of 0.02 s game time: FixedUpdate, Update, coroutines, tweens, then the destroys.
        public static void Step()
        {
            frame++;
            float delta = FrameTime * Time.timeScale;
            Time.deltaTime = delta;
            time += delta;
            Start();
            // Fixed steps use FrameTime, so setting Time.fixedDeltaTime changes nothing here,
            // unlike in Unity.
            while (fixedTime + FrameTime <= time + 1e-6)
            {
                fixedTime += FrameTime;
                foreach (var script in Live()) Call(script, "FixedUpdate");
            }
            foreach (var script in Live()) Call(script, "Update");
            foreach (var routine in routines.ToList())
                if (routines.Contains(routine) && frame >= routine.wakeFrame && time >= routine.wakeTime - 1e-6) Advance(routine);
            DG.Tweening.DOTween.Step(delta);
            Input.pressed.Clear();
            Flush();
        }

        // Runs what the host does between frames (a click), with the frame's end after it.
        public static void Run(Action action)
        {
            Guard(action);
            Flush();
        }

        // The scripts that run: enabled, active, and not waiting for the frame's end to be destroyed.
        static List<MonoBehaviour> Live() =>
            objects.Where(o => o.activeInHierarchy && !Dying(o)).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(s => s.enabled && s.live).ToList();

        static bool Dying(GameObject o) => o.dying || (o.transform.parent != null && Dying(o.transform.parent.gameObject));

        static void Call(MonoBehaviour script, string name)
        {
            var key = (script.GetType(), name);
            if (!callbacks.TryGetValue(key, out var method))
            {
                for (var type = script.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                callbacks[key] = method;
            }
            if (method != null) Guard(() => method.Invoke(script, null));
        }

        // A script's exception is printed and the frame goes on, as Unity logs it.
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Console.Error.WriteLine(e is TargetInvocationException t ? t.InnerException : e); }
        }

        static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        // Awake once, then OnEnable, for what became active; what became inactive loses its coroutines.
        internal static void ActiveChanged(GameObject root)
        {
            if (loading) return;
            if (!root.activeInHierarchy)
            {
                foreach (var script in Tree(root).SelectMany(o => o.components.OfType<MonoBehaviour>()))
                {
                    script.live = false;
                    routines.RemoveAll(r => r.owner == script);
                }
                return;
            }
            Wake(root);
        }

        static void Wake(GameObject o)
        {
            if (!o.activeInHierarchy) return;
            foreach (var script in o.components.OfType<MonoBehaviour>().ToList())
            {
                if (script.live || !o.activeInHierarchy) continue;
                script.live = true;
                if (!script.awoken) { script.awoken = true; Call(script, "Awake"); }
                if (script.enabled && o.activeInHierarchy) Call(script, "OnEnable");
            }
            foreach (var child in o.transform.children.ToList()) Wake(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            // On an inactive object the routine is never run and no error is given, whereas Unity
            // logs an error and starts nothing.
            if (owner.gameObject.activeInHierarchy) Advance(coroutine);
            return coroutine;
        }

        // Runs the routine to its next yield: a WaitForSeconds counts scaled time, null waits a frame.
        static void Advance(Coroutine coroutine)
        {
            routines.Remove(coroutine);
            bool more = false;
            Guard(() => more = coroutine.routine.MoveNext());
            if (!more) return;
            coroutine.wakeFrame = frame + 1;
            coroutine.wakeTime = coroutine.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
            routines.Add(coroutine);
        }

        internal static void Destroy(Object obj)
        {
            // Destroying a component here destroys its whole GameObject together with its
            // children; Unity's Destroy on a component removes only that component.
            var target = obj as GameObject ?? (obj as Component)?.gameObject;
            if (target == null || target.destroyed) return;
            target.dying = true;
            doomed.Add(target);
        }

        static void Flush()
        {
            var now = doomed;
            doomed = new List<GameObject>();
            foreach (var o in now.Where(o => !o.destroyed))
            {
                var tree = Tree(o).ToList();
                foreach (var script in tree.SelectMany(t => t.components.OfType<MonoBehaviour>())) routines.RemoveAll(r => r.owner == script);
                foreach (var t in tree)
                {
                    t.destroyed = true;
                    foreach (var component in t.components) component.destroyed = true;
                }
                o.transform.Attach(null);
            }
            if (now.Count > 0) objects.RemoveAll(o => o.destroyed);
        }

        // Clones the whole object with its components and children; references into the original
        // point to the clone's counterparts. A clone that is active in its hierarchy wakes at once.
        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            var copy = CopyTree(source, map);
            foreach (var component in map.Values.OfType<Component>()) Remap(component, map);
            copy.transform.Attach(parent);
            copy.transform.localPosition = source.transform.localPosition;
            if (position.HasValue) copy.transform.position = position.Value;
            loading = wasLoading;
            if (copy.activeInHierarchy) ActiveChanged(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var clone = component.CloneFor(copy);
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, map).transform.Attach(copy.transform);
            return copy;
        }

        static void Remap(Component component, Dictionary<Object, Object> map)
        {
            for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    if (value is Object obj && map.TryGetValue(obj, out var mapped))
                        field.SetValue(component, mapped);
                    else if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                    {
                        var copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object item && map.TryGetValue(item, out var m)) copy.SetValue(m, i);
                        field.SetValue(component, copy);
                    }
                    else if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
                    {
                        var copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (var item in list) copy.Add(item is Object o && map.TryGetValue(o, out var m) ? m : item);
                        field.SetValue(component, copy);
                    }
                }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var call in listeners.ToList()) call(); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;

        // Listeners added at run time are not copied, as in Unity.
        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Button)base.CloneFor(owner);
            copy.onClick = new UnityEvent();
            return copy;
        }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public void SetNativeSize() { }
    }
}
