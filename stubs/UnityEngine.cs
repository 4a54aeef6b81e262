// Stand-in for the Unity engine (UnityEngine): only the members that src/ and the host call.
// Nothing is drawn and no physics runs; Engine is the stand-in's player loop, which the host
// drives one frame at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// False once destroyed, so "!target" tells a missing object.
        /// </summary>
        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object o) => Engine.doomed.Add(o);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.Objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => Engine.Objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        /// <summary>
        /// Calls the named method, private too, on each of the object's behaviours that has it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Calls the named method after the given seconds of scaled time.
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.now + time));

        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.Euler(0, 0, 0);
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;
        public Vector3 eulerAngles => rotation.eulerAngles;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Turns the forward axis toward the target, keeping world up.
        /// </summary>
        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            float pitch = -(float)Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z));
            rotation = Quaternion.Euler(pitch * Mathf.Rad2Deg, (float)Math.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float distance = d.magnitude;
            return distance <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / distance);
        }

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        System.Numerics.Quaternion value;

        /// <summary>
        /// Rotates about z, then x, then y, by degrees.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion { value = System.Numerics.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad) };

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            System.Numerics.Vector3 v = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(point.x, point.y, point.z), rotation.value);
            return new Vector3(v.X, v.Y, v.Z);
        }

        /// <summary>
        /// The angles, each in 0..360, that Euler turns back into this rotation.
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                System.Numerics.Quaternion q = value;
                double x = Math.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1));
                double y = Math.Atan2(2 * (q.X * q.Z + q.W * q.Y), 1 - 2 * (q.X * q.X + q.Y * q.Y));
                double z = Math.Atan2(2 * (q.X * q.Y + q.W * q.Z), 1 - 2 * (q.X * q.X + q.Z * q.Z));
                return new Vector3(Mathf.Repeat((float)x * Mathf.Rad2Deg, 360), Mathf.Repeat((float)y * Mathf.Rad2Deg, 360), Mathf.Repeat((float)z * Mathf.Rad2Deg, 360));
            }
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

        /// <summary>
        /// Lerp between angles in degrees, the shortest way round.
        /// </summary>
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = Repeat(b - a, 360);
            return Lerp(a, a + (delta > 180 ? delta - 360 : delta), t);
        }

        internal static float Repeat(float t, float length) => t - (float)Math.Floor(t / length) * length;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        /// <summary>
        /// From min up to max, max excluded.
        /// </summary>
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>
        /// A fixed frame of 0.02 s, scaled.
        /// </summary>
        public static float deltaTime => 0.02f * timeScale;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    /// <summary>
    /// The speaker's stand-in: a line for each sound played while its object is active.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public void Play()
        {
            if (gameObject.activeInHierarchy)
            {
                Console.WriteLine("[sound] " + gameObject.name);
            }
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        /// <summary>
        /// True in the frame after the host pressed the key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => Engine.keyDown == key;
    }

    /// <summary>
    /// Kept in a plain file in the working folder, a "key=value" line each, so values outlive a run.
    /// </summary>
    public static class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        static void Save() => File.WriteAllLines(FileName, Values.Select(pair => pair.Key + "=" + pair.Value));
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        /// <summary>
        /// At the end of the frame the scene is emptied and the build list's builder for index runs.
        /// </summary>
        public static void LoadLevel(int index) => Engine.levelToLoad = index;

        public static void OpenURL(string url) => Console.WriteLine("[browser] " + url);

        public static void Quit() => Engine.Ended = true;
    }

    /// <summary>
    /// The player loop the host drives: the build list's scene builders, the objects of the loaded
    /// scene, and one frame at a time.
    /// </summary>
    public static class Engine
    {
        public static List<Action> Scenes = new List<Action>();
        public static List<GameObject> Objects = new List<GameObject>();
        public static bool Ended;
        internal static List<Object> doomed = new List<Object>();
        internal static List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static double now;
        internal static int levelToLoad = -1;
        internal static KeyCode? keyDown;

        public static void Press(KeyCode key) => keyDown = key;

        /// <summary>
        /// Awake, Start, Update, LateUpdate on active behaviours, due Invokes, then the end of the
        /// frame: Destroy, LoadLevel, keys released.
        /// </summary>
        public static void Frame()
        {
            foreach (MonoBehaviour behaviour in Live().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in Live().Where(b => b.awoken && b.enabled && !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (string message in new[] { "Update", "LateUpdate" })
            {
                foreach (MonoBehaviour behaviour in Live().Where(b => b.started && b.enabled && b.gameObject.activeInHierarchy))
                {
                    Call(behaviour, message);
                }
            }
            now += Time.deltaTime;
            foreach (var pending in invokes.Where(p => p.due <= now + 1e-6).OrderBy(p => p.due).ToList())
            {
                invokes.Remove(pending);
                if (pending.target)
                {
                    Call(pending.target, pending.method);
                }
            }
            doomed.ForEach(Remove);
            doomed.Clear();
            keyDown = null;
            if (levelToLoad >= 0)
            {
                Load(levelToLoad);
            }
        }

        /// <summary>
        /// Empties the scene, with its pending Invokes, and runs the build list's builder for index.
        /// </summary>
        public static void Load(int index)
        {
            Objects.ToList().ForEach(Remove);
            invokes.Clear();
            levelToLoad = -1;
            Application.loadedLevel = index;
            Scenes[index]();
        }

        /// <summary>
        /// Calls a method by name, private too, as the engine sends its messages; a script's exception
        /// is printed and the frame goes on.
        /// </summary>
        public static void Call(MonoBehaviour target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                info?.Invoke(target, info.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Exception in " + target.GetType().Name + "." + method + ": " + e.InnerException.Message);
            }
        }

        static List<MonoBehaviour> Live() => Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Remove(Object o)
        {
            o.destroyed = true;
            if (o is GameObject gameObject)
            {
                gameObject.components.ForEach(c => c.destroyed = true);
                gameObject.transform.children.ToList().ForEach(child => Remove(child.gameObject));
                gameObject.transform.parent = null;
                Objects.Remove(gameObject);
            }
        }
    }
}
