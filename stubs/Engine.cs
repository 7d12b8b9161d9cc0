// Stand-in for Unity: objects, components, scripts and the frame loop that calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static IEnumerable<T> Live<T>() =>
            objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToList();

        // Lines of a project settings file copied beside the build.
        internal static IEnumerable<string> Settings(string file) =>
            File.ReadLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", file));

        static void Each(string message, Func<MonoBehaviour, bool> when = null)
        {
            foreach (var script in Live<MonoBehaviour>())
                if (script.gameObject.activeSelf && (when == null || when(script)))
                    script.Call(message);
        }

        // Host: runs one frame of Time.deltaTime.
        public static void Frame()
        {
            SceneManager.LoadPending();
            Each("Start", s => !s.started && (s.started = true));
            // Runs once per frame here, while Unity runs FixedUpdate zero or more times per frame
            // to keep a fixed step.
            Each("FixedUpdate");
            foreach (var body in Live<Rigidbody>()) body.Step(Time.fixedDeltaTime);
            Each("Update");
            foreach (var routine in coroutines.ToList())
                if (routine.owner.gameObject.activeSelf) routine.Step();
            Each("LateUpdate");
            Input.EndFrame();
            Time.frames++;
        }
    }

    public static class Time
    {
        internal static int frames;
        /// <summary>
        /// Fixed here, while in Unity deltaTime is the measured duration of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time => frames * deltaTime;
    }

    public class Object
    {
        public string name { get; set; }

        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        /// <summary>
        /// Removes the object at once and throws InvalidCastException for a component. Unity
        /// destroys after the current update and accepts components too.
        /// </summary>
        public static void Destroy(Object target) => ((GameObject)target).Remove();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        /// <summary>
        /// Calls no OnEnable or OnDisable, which Unity calls when activation changes.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            component.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool CompareTag(string tag) => this.tag == tag;

        // Host: calls the named method, of any visibility, on each script of this object.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in components.ToList()) component.Call(methodName, value);
        }

        internal void Remove()
        {
            foreach (var component in components) component.Call("OnDestroy");
            Engine.objects.Remove(this);
            Engine.coroutines.RemoveAll(c => c.owner.gameObject == this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        internal void Call(string method, object value = null)
        {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
        }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        float wakeTime;

        internal void Step()
        {
            if (Time.time < wakeTime) return;
            if (!routine.MoveNext()) Engine.coroutines.Remove(this);
            else if (routine.Current is WaitForSeconds wait) wakeTime = Time.time + wait.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Sprite : Object { }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        // Host: raised by Quit, so the host can stop.
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();

        // There is no browser here: the address is printed.
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    // Saved as key=value lines in PlayerPrefs.txt in the working folder.
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs => prefs ??= File.Exists(FileName)
            ? File.ReadLines(FileName).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static void SetInt(string key, int value) => Prefs[key] = value.ToString();
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static int GetInt(string key) => Prefs.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : 0;
        public static string GetString(string key) => Prefs.TryGetValue(key, out var v) ? v : "";
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void Save() => File.WriteAllLines(FileName, Prefs.Select(p => p.Key + "=" + p.Value));
        public static void DeleteAll() => prefs = new Dictionary<string, string>();
    }
}
