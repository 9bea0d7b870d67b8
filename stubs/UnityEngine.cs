// Stand-in for the Unity engine's scripting API (UnityEngine): objects, components and their
// messages, time, random numbers, math, screen, logging, PlayerPrefs and scene loading. No engine
// runs here; EngineHost (stand-in only) loads the scenes that the start builds and runs their frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.UI { }

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static string requestedScene;

        public static void LoadScene(string sceneName)
        {
            requestedScene = sceneName;
            // Only records and prints the name; Unity would go on to load the scene.
            Console.WriteLine("LoadScene: " + sceneName);
        }
    }
}

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!Alive(a) && !Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>Clones the whole hierarchy; references into the original point into the clone.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<object, object>();
            GameObject copy = Clone(original as GameObject, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map);
            copy.transform.SetParent(parent);
            return copy as T;
        }

        static GameObject Clone(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActiveSilently(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
                Clone(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Only public, non-readonly instance fields are copied; Unity also copies private
            // fields marked SerializeField.
            foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (!f.IsInitOnly)
                    f.SetValue(to, Map(f.GetValue(from), map));
            if (from is Behaviour b)
                ((Behaviour)to).enabled = b.enabled;
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out object n) ? n : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++)
                        array.SetValue(Map(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    var copy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                        copy.Add(Map(item, map));
                    return copy;
                case object s when s.GetType().IsClass && !(s is string) && s.GetType().IsDefined(typeof(SerializableAttribute), false):
                    object c = Activator.CreateInstance(s.GetType());
                    CopyFields(s, c, map);
                    return c;
            }
            return value;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Frame destroys only queued GameObjects; a component passed here is dropped from the
            // queue and stays, whereas Unity removes it.
            EngineHost.destroyQueue.Add(obj);
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed &&
            (transform.parent == null ? EngineHost.IsLoaded(this) : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            EngineHost.Refresh(this);
        }

        internal void SetActiveSilently(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            EngineHost.Refresh(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Walk(false).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>This object and its children, depth first; inactive ones and theirs only when asked.</summary>
        public IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !active)
                yield break;
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Walk(includeInactive))
                    yield return g;
        }

        /// <summary>Calls the method on every script of this object that has it, as NGUI sends its events.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
                m.Call(methodName, value == null ? new object[0] : new[] { value });
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set { isEnabled = value; EngineHost.Refresh(gameObject); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        /// <summary>
        /// Frame holds a step back only for a yielded WaitForSecondsRealtime; any other yielded
        /// value, a nested coroutine included, resumes on the next frame, where Unity would wait
        /// for that coroutine to finish.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);

        /// <summary>Runs a message, private ones included. As in the engine, an exception is logged and play goes on.</summary>
        internal void Call(string method, params object[] args)
        {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                if (m == null)
                    continue;
                try
                {
                    m.Invoke(this, args);
                }
                catch (TargetInvocationException e)
                {
                    Console.WriteLine("Exception in " + GetType().Name + "." + method + ": " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                }
                return;
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>The sum of the local positions up the hierarchy: parents' rotations are left out.</summary>
        public Vector3 position => parentTransform == null ? localPosition : parentTransform.position + localPosition;

        /// <summary>
        /// localPosition and localRotation are kept as they are; Unity's one-argument SetParent
        /// keeps the world position instead.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            EngineHost.Refresh(gameObject);
        }

        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        public void RotateAround(Vector3 axis, float angle) => localRotation = Quaternion.AngleAxis(angle, axis) * localRotation;
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float until;
        public WaitForSecondsRealtime(float time) => until = Time.realtimeSinceStartup + time;
    }

    /// <summary>
    /// Stand-in only: the engine's part. Load makes a scene's roots live (Awake, OnEnable), Frame runs one
    /// frame: Start where due, Update, coroutines, audio playback, destroys, then clears the frame's touches.
    /// </summary>
    public static class EngineHost
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        internal static readonly List<Object> destroyQueue = new List<Object>();

        public static IReadOnlyList<GameObject> Roots => roots;
        internal static bool IsLoaded(GameObject g) => roots.Contains(g);

        public static void Load(params GameObject[] sceneRoots)
        {
            foreach (GameObject root in roots.ToList())
                DestroyNow(root);
            roots.Clear();
            routines.Clear();
            destroyQueue.Clear();
            Time.timeScale = 1f;
            roots.AddRange(sceneRoots);
            foreach (GameObject root in sceneRoots)
                Refresh(root);
        }

        public static IEnumerable<T> Live<T>() => roots.SelectMany(r => r.Walk(false)).SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>Awake once when first active, OnEnable and OnDisable on each change of active and enabled.</summary>
        internal static void Refresh(GameObject g)
        {
            if (ReferenceEquals(g, null))
                return;
            foreach (GameObject o in g.Walk(true).ToList())
                foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().ToList())
                {
                    if (o.activeInHierarchy && !m.awoken)
                    {
                        m.awoken = true;
                        m.Call("Awake");
                    }
                    bool on = o.activeInHierarchy && m.enabled;
                    if (on != m.live)
                    {
                        m.live = on;
                        m.Call(on ? "OnEnable" : "OnDisable");
                    }
                }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine));
        }

        public static void Frame(float seconds = 1f / 60f)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.realtimeSinceStartup += seconds;

            foreach (MonoBehaviour m in Live<MonoBehaviour>())
                if (m.live && !m.started)
                {
                    m.started = true;
                    m.Call("Start");
                }
            foreach (MonoBehaviour m in Live<MonoBehaviour>())
                if (m.live && m.started)
                    m.Call("Update");

            foreach (var r in routines.ToList())
            {
                var wait = r.routine.Current as WaitForSecondsRealtime;
                if (!r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if ((wait == null || Time.realtimeSinceStartup >= wait.until) && !r.routine.MoveNext())
                    routines.Remove(r);
            }

            foreach (AudioSource source in Live<AudioSource>())
                source.Advance(seconds);

            foreach (Object o in destroyQueue.ToList())
                if (o is GameObject g)
                    DestroyNow(g);
            destroyQueue.Clear();
            Input.touches = new Touch[0];
        }

        public static void Run(float seconds)
        {
            for (float t = 0f; t < seconds - 0.0001f; t += 1f / 60f)
                Frame();
        }

        static void DestroyNow(GameObject g)
        {
            foreach (GameObject o in g.Walk(true).ToList())
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            Refresh(g);
            g.transform.SetParent(null);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float timeScale = 1f;
        public static float realtimeSinceStartup;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>The int overload: max is excluded.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public float magnitude => (float)Math.Sqrt(Dot(this, this));
        /// <summary>
        /// A zero vector gives NaN components here; Unity's normalized gives the zero vector for
        /// very small magnitudes.
        /// </summary>
        public Vector3 normalized => this * (1f / magnitude);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            double half = angle * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        /// <summary>Z, then X, then Y, as the engine turns.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public override string ToString() => $"({x:0.###}, {y:0.###}, {z:0.###}, {w:0.###})";
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>
    /// Fixed, writable values; Unity's width and height are read-only and report the actual screen,
    /// and setting sleepTimeout here changes nothing else.
    /// </summary>
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static int sleepTimeout;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>No browser here: prints the address.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    /// <summary>Kept in a file, so that values survive a restart of the program.</summary>
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        /// <summary>
        /// Every read opens the file again, and only int values exist here, while Unity also stores
        /// floats and strings.
        /// </summary>
        static Dictionary<string, int> Read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out int v) ? v : defaultValue;
        public static bool HasKey(string key) => Read().ContainsKey(key);

        /// <summary>
        /// Each call rewrites the file at once; Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> values = Read();
            values[key] = value;
            File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll() => File.Delete(path);
    }

    public class Sprite : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
