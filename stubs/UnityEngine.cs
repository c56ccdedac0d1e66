// Stand-in for the Unity engine, which cannot run here: only the members that src/ calls, plus
// Engine, the frame loop that the example and the tests drive in its place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new();
        static List<(MonoBehaviour owner, float due, IEnumerator routine, Action call)> queue = new();
        public static string Scene { get; internal set; }
        // Builds the objects of a scene that was just loaded, as the scene file would.
        public static Action<string> SceneLoaded;
        public static IEnumerable<Component> Live => objects.Where(o => !o.destroyed).SelectMany(o => o.components);

        // Runs frames at about 60 a second of real time until the given seconds have passed.
        public static void Run(float seconds)
        {
            var clock = Stopwatch.StartNew();
            double last = 0;
            do
            {
                Thread.Sleep(16);
                double now = clock.Elapsed.TotalSeconds;
                Time.deltaTime = (float)(now - last);
                Time.time += Time.deltaTime;
                last = now;
                Frame();
            } while (last < seconds);
        }

        static void Frame()
        {
            var due = queue.Where(i => i.due <= Time.time).ToList();
            var live = Live.OfType<MonoBehaviour>().Where(b => b.gameObject.activeSelf).ToList();
            foreach (var b in live.Where(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (var b in live.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            live.ForEach(b => Call(b, "Update"));
            live.ForEach(b => Call(b, "OnGUI"));
            foreach (var item in due)
            {
                if (queue.Remove(item) && Alive(item.owner))
                {
                    if (item.call != null) item.call();
                    else Step(item.owner, item.routine);
                }
            }
            objects.RemoveAll(o => o.destroyed);
        }

        static bool Alive(MonoBehaviour b) => b?.gameObject == null || !b.gameObject.destroyed;

        internal static void Call(MonoBehaviour b, string method)
        {
            if (Alive(b))
                b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
        }

        internal static void Later(Action call, float seconds = 0, MonoBehaviour owner = null) => queue.Add((owner, Time.time + seconds, null, call));

        internal static void Step(MonoBehaviour b, IEnumerator routine)
        {
            if (routine.MoveNext())
                queue.Add((b, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), routine, null));
        }

        internal static void Stop(MonoBehaviour b) => queue.RemoveAll(i => i.owner == b && i.routine != null);

        // Ends everything that runs, as quitting the player does; saved PlayerPrefs stay.
        public static void Reset()
        {
            objects.Clear();
            queue.Clear();
            Time.time = 0;
            Advertisements.Advertisement.isInitialized = false;
            Purchasing.UnityPurchasing.paid = false;
        }
    }

    public class Object
    {
        /// <summary>
        /// Destroy and DontDestroyOnLoad take only a GameObject here and throw on a component,
        /// while Unity accepts any object and Destroy removes just the component given.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.Later(() => ((GameObject)obj).destroyed = true, t);
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        public string name;
        public bool activeSelf { get; private set; } = true;
        internal bool destroyed, kept;
        internal List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }
        /// <summary>
        /// Awake waits for the next frame here, whereas Unity calls it inside AddComponent on an
        /// active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        public void Invoke(string methodName, float time) => Engine.Later(() => Engine.Call(this, methodName), time, this);
        public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
        public void StopAllCoroutines() => Engine.Stop(this);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> prefs = File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new();

        public static int GetInt(string key) => prefs.GetValueOrDefault(key);
        /// <summary>
        /// Each value is written to the file at once; Unity saves on quit or on PlayerPrefs.Save.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class CanvasGroup : Component
    {
        float a;
        /// <summary>
        /// Alpha starts at 0 here; a new Unity CanvasGroup starts at 1.
        /// </summary>
        public float alpha { get => a; set => a = Math.Clamp(value, 0, 1); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes here, where Unity reports the real screen.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    public record struct Rect(float x, float y, float width, float height);
    public record struct Color(float r, float g, float b, float a);

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new();
    }

    // No renderer here: a label is kept as the text last drawn.
    public static class GUI
    {
        public static string lastLabel { get; private set; }
        public static void Label(Rect position, string text, GUIStyle style) => lastLabel = text;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("log warning: " + message);
        public static void LogError(object message) => Console.WriteLine("log error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// Only printed here; Unity opens the address.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("open " + url);
    }

    public static class Resources
    {
        static readonly JsonSerializerOptions options = new() { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

        public static T Load<T>(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? JsonSerializer.Deserialize<T>(File.ReadAllText(file), options) : default;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Every object not kept is destroyed; the new scene's objects are built at once.
        public static void LoadScene(string sceneName)
        {
            // Unity finishes such a load in the following frame, not during the call.
            foreach (var o in Engine.objects.Where(o => !o.kept))
                o.destroyed = true;
            Engine.Scene = sceneName;
            Engine.SceneLoaded?.Invoke(sceneName);
        }
    }
}
