// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI), which can't be had here: only the
// members the scripts call, plus Engine, the scene list, frame loop and coroutines that Unity runs.
// No rendering, no physics, no sound device; OpenURL and Quit only write what they would do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            // Unity also destroys components and defers destruction to the end of the frame. Here
            // only a GameObject is handled, and at once, by deactivating it, unparenting it and
            // dropping it from the object list.
            if (obj is not GameObject go) return;
            go.SetActive(false);
            go.transform.parent = null;
            Engine.objects.Remove(go);
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public void SetActive(bool value) => active = value;
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public Rigidbody rigidbody => gameObject.rigidbody;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        /// <summary>
        /// This returns no Coroutine handle, unlike Unity. Like Unity, it runs the routine up to
        /// its first yield at once.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Step(routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        public Vector3 position, eulerAngles;
        Transform up;
        readonly List<Transform> children = new List<Transform>();

        public Quaternion rotation { get => new Quaternion { eulerAngles = eulerAngles }; set => eulerAngles = value.eulerAngles; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform parent
        {
            get => up;
            set { up?.children.Remove(this); up = value; value?.children.Add(this); }
        }

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            double flat = Math.Sqrt(d.x * d.x + d.z * d.z);
            eulerAngles = new Vector3(Degrees(Math.Atan2(-d.y, flat)), Degrees(Math.Atan2(d.x, d.z)), 0);
        }

        static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;
        public float drag;
    }

    public class Camera : Behaviour { }
    public class AudioListener : Behaviour { }
    public class Collider : Component { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public struct Quaternion { public Vector3 eulerAngles; }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime is not measured here: Engine.Frame sets it to a fixed 1/64 s times timeScale,
        /// where Unity uses the real duration of the last frame.
        /// </summary>
        public static float timeScale = 1, deltaTime;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        // Keys pressed this frame; Engine.Frame clears them at its end.
        public static HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Application
    {
        public static int loadedLevel;
        public static string loadedLevelName;
        internal static string pending;
        public static bool quit;

        public static void LoadLevel(string name) => pending = name;
        public static void LoadLevel(int index) => pending = index < Engine.scenes.Length ? Engine.scenes[index] : "build index " + index;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
        public static void Quit() { Console.WriteLine("Quit: the game closes"); quit = true; }
    }

    public static class PlayerPrefs
    {
        // Saved as lines of key, type (i, f or s) and value.
        public static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "car-parking-prefs.txt");

        static Dictionary<string, object> Read()
        {
            var prefs = new Dictionary<string, object>();
            if (File.Exists(file))
                foreach (var p in File.ReadAllLines(file).Select(l => l.Split('\t')))
                    prefs[p[0]] = p[1] == "i" ? int.Parse(p[2]) : p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : p[2];
            return prefs;
        }

        static T Get<T>(string key, T value) => Read().TryGetValue(key, out var v) && v is T t ? t : value;

        static void Set(string key, object value)
        {
            var prefs = Read();
            prefs[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        public static int GetInt(string key) => Get(key, 0);
        public static float GetFloat(string key) => Get(key, 0f);
        public static string GetString(string key, string value = "") => Get(key, value);
        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Unity's LogError adds an error entry to its log. Here it is a console line prefixed with
        /// "error:", which the tests search for.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// What Unity's player does: the build's scene list, loading a scene, and frames of Start,
    /// Update and coroutines in game time.
    /// </summary>
    public static class Engine
    {
        public const float step = 1 / 64f;
        public static string[] scenes;
        public static Action<string> build;
        public static List<GameObject> objects = new List<GameObject>();
        static List<(IEnumerator routine, float wake)> routines = new List<(IEnumerator, float)>();
        static float now;

        public static List<MonoBehaviour> Scripts() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        public static void Load(string name)
        {
            Application.pending = null;
            int index = Array.IndexOf(scenes, name);
            if (index < 0) { Debug.LogError("Level '" + name + "' is not in the build"); return; }
            objects.Clear();
            routines.Clear();
            Application.loadedLevel = index;
            Application.loadedLevelName = name;
            build(name);
            foreach (var b in Scripts()) Begin(b);
        }

        public static void Frame()
        {
            Time.deltaTime = step * Time.timeScale;
            now += Time.deltaTime;
            foreach (var b in Scripts()) { Begin(b); Send(b, "Update"); }
            var due = routines.FindAll(r => r.wake <= now);
            routines.RemoveAll(r => r.wake <= now);
            foreach (var r in due) Step(r.routine);
            Input.down.Clear();
            if (Application.pending != null) Load(Application.pending);
        }

        static void Begin(MonoBehaviour b)
        {
            if (b.started) return;
            b.started = true;
            Send(b, "Start");
        }

        internal static void Step(IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                    routines.Add((routine, now + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
            }
            catch (Exception e) { Error(e); }
        }

        /// <summary>Calls a script's method by name, as Unity's messages do; an IEnumerator starts as a coroutine.</summary>
        public static void Send(object target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                if (m?.Invoke(target, args) is IEnumerator routine) Step(routine);
            }
            catch (TargetInvocationException e) { Error(e.InnerException); }
        }

        static void Error(Exception e) => Debug.LogError(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { public Color color = new Color(1, 1, 1, 1); }
    public class Text : Behaviour { public string text = ""; }
    public class Button : Behaviour { public bool interactable = true; }

    public class Slider : Behaviour
    {
        float value;
        public float normalizedValue { get => value; set => this.value = Math.Clamp(value, 0, 1); }
    }
}
