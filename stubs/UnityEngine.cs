// Stand-in for the Unity engine (UnityEngine): not the engine, only the members that src/ calls,
// plus the frame loop and the scene swap that the player drives (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only sets the flag: unlike Unity, no OnEnable or OnDisable is called.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Gives null when no active object has the tag, even for an undefined tag, where Unity
        /// throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component, IEnumerable
    {
        /// <summary>
        /// A plain field: moving a parent does not move its children, unlike Unity's world
        /// position.
        /// </summary>
        public Vector3 position;
        private readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        /// <summary>
        /// Unlike Unity, the old parent keeps this child in its list, and a null parent throws
        /// instead of detaching.
        /// </summary>
        public void SetParent(Transform value)
        {
            parent = value;
            value.children.Add(this);
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }

        public static void print(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Collider : Component
    {
    }

    public class Camera : Behaviour
    {
    }

    public class AudioSource : Component
    {
        public void Play()
        {
            Console.WriteLine("sound: " + gameObject.name + " plays");
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Each collider counts as a point at its object's position, where Unity tests the
        /// collider's shape.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Collider>())
                .Where(c => c != null && Square(c.transform.position.x - position.x) + Square(c.transform.position.y - position.y)
                    + Square(c.transform.position.z - position.z) <= Square(radius)).ToArray();
        }

        private static float Square(float value)
        {
            return value * value;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    /// <summary>
    /// Held only in memory and only as ints: values last for the process, not between runs as in
    /// Unity.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            return ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(int index)
        {
            Engine.pendingLevel = index;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("open: " + url);
        }
    }

    /// <summary>
    /// Not a Unity type: the engine's own loop. It holds the scene's objects and the pending Invokes,
    /// runs frames of a fixed length, and swaps the scene at the end of the frame that asked for it.
    /// </summary>
    public static class Engine
    {
        private const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int pendingLevel = -1;
        private static readonly List<(decimal due, MonoBehaviour target, string method)> invokes = new List<(decimal, MonoBehaviour, string)>();
        private static Action[] scenes;
        // Scaled time in decimal, so that steps such as 0.02 s and 0.4 s add up exactly.
        private static decimal now;

        /// <summary>Takes the builders of the scenes by index and loads scene 0.</summary>
        public static void Start(params Action[] sceneBuilders)
        {
            scenes = sceneBuilders;
            Load(0);
        }

        public static void Run(float seconds)
        {
            for (int frame = (int)Math.Round(seconds / FrameTime); frame > 0; frame--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            // deltaTime is always 0.02 s times timeScale, unlike Unity's measured frame time.
            Time.deltaTime = FrameTime * Time.timeScale;
            now += (decimal)FrameTime * (decimal)Time.timeScale;
            StartAll();
            foreach (MonoBehaviour behaviour in Live())
            {
                if (behaviour.started && Runs(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (var due in invokes.Where(i => i.due <= now).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(due);
                Call(due.target, due.method);
            }
            if (pendingLevel >= 0)
            {
                Load(pendingLevel);
            }
        }

        internal static void Invoke(MonoBehaviour target, string method, float time)
        {
            invokes.Add((now + (decimal)time, target, method));
        }

        /// <summary>
        /// Old objects are dropped without OnDisable or OnDestroy, and Awake is never called,
        /// unlike a Unity scene load.
        /// </summary>
        private static void Load(int level)
        {
            objects.Clear();
            invokes.Clear();
            pendingLevel = -1;
            Application.loadedLevel = level;
            scenes[level]();
            StartAll();
        }

        private static void StartAll()
        {
            foreach (MonoBehaviour behaviour in Live())
            {
                if (!behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
        }

        private static List<MonoBehaviour> Live()
        {
            return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static void Call(MonoBehaviour target, string method)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
        }
    }
}
