// Stand-in for the Unity engine, which can't run here: only the members that src/ calls, plus
// Engine, the host's call that runs frames. Objects, components and the script lifecycle work as
// Unity runs them; the speaker, the log and the leaderboard write lines to the console.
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
        public string name { get; set; }
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static void Destroy(Object o)
        {
            // Here the object counts as destroyed at once; Unity destroys it only after the
            // current frame's updates.
            o.destroyed = true;
            if (o is GameObject g)
            {
                g.components.ForEach(c => c.destroyed = true);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject()
        {
            name = "GameObject";
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>On an active object the new script's Awake and OnEnable run at once.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (activeSelf)
            {
                (component as MonoBehaviour)?.Enable();
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            bool wasActive = activeSelf;
            activeSelf = value;
            // Deactivating calls no OnDisable here, unlike Unity, which calls it.
            if (value && !wasActive)
            {
                components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Enable());
            }
        }

        /// <summary>Calls the named method, public or not, on each script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no script has is skipped silently here; Unity's SendMessage by default
            // logs an error when no receiver is found.
            components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Call(methodName, value));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform parent { get; set; }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so changing it calls neither OnEnable nor OnDisable, as Unity's
        /// enabled property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private bool awoken;
        internal bool started;

        internal bool Live => enabled && gameObject.activeSelf && !destroyed;

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (enabled)
            {
                Call("OnEnable");
            }
        }

        internal void Call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }

        /// <summary>Runs the routine to its first yield now, then on later frames.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Engine.Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Resume();
        }
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    /// <summary>The speaker: a line for each clip played, unless muted.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float pitch = 1f, volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Speak(clip);
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip oneShot) => Speak(oneShot);

        private void Speak(AudioClip played)
        {
            if (!mute)
            {
                Console.WriteLine($"sound {played?.name} (volume {volume}, pitch {pitch})");
            }
        }
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, timeScale = 1f;
    }

    /// <summary>Kept in playerprefs.txt beside the program: read at first use, written by Save.</summary>
    public static class PlayerPrefs
    {
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
        private static Dictionary<string, int> values;

        private static Dictionary<string, int> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value;

        public static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
    }

    public static class Resources
    {
        /// <summary>One AudioClip for each file in Resources/path beside the program.</summary>
        public static Object[] LoadAll(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            return Directory.Exists(folder)
                ? Directory.GetFiles(folder).Select(f => new AudioClip { name = Path.GetFileNameWithoutExtension(f) }).ToArray()
                : new Object[0];
        }
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);

        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>The game services' leaderboard, not rebuilt: a report is a line, and it succeeds.</summary>
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine($"leaderboard {board}: {score}");
            callback(true);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Ignored here; in Unity, adding a script with this attribute also adds the required
        /// component.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute { }

    public class SerializeField : Attribute { }

    /// <summary>The host's part of the engine: runs frames, as Unity's player loop does.</summary>
    public static class Engine
    {
        public const float Step = 1f / 64;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();

        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float wait;

            public void Resume()
            {
                if (routine.MoveNext())
                {
                    wait = (routine.Current as WaitForSeconds)?.seconds ?? 0f;
                }
                else
                {
                    coroutines.Remove(this);
                }
            }
        }

        /// <summary>Runs frames of Step real seconds for the given time: each frame Start where due,
        /// then FixedUpdate, Update and the coroutines, on scaled time.</summary>
        public static void Run(float seconds)
        {
            for (int frame = (int)Math.Round(seconds / Step); frame > 0; frame--)
            {
                Time.unscaledDeltaTime = Step;
                Time.deltaTime = Step * Time.timeScale;
                objects.RemoveAll(g => g.destroyed);
                var scripts = objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
                foreach (MonoBehaviour script in scripts.Where(s => s.Live && !s.started))
                {
                    script.started = true;
                    script.Call("Start");
                }
                foreach (string message in new[] { "FixedUpdate", "Update" })
                {
                    // FixedUpdate runs once per frame here; Unity runs it on its own fixed
                    // timestep, zero or more times a frame.
                    foreach (MonoBehaviour script in scripts.Where(s => s.Live && s.started))
                    {
                        script.Call(message);
                    }
                }
                foreach (Coroutine coroutine in coroutines.ToList())
                {
                    // A disabled script loses its coroutines here; Unity stops them only when the
                    // object is deactivated or the script destroyed.
                    if (!coroutine.owner.Live)
                    {
                        coroutines.Remove(coroutine);
                    }
                    else if ((coroutine.wait -= Time.deltaTime) <= 0f)
                    {
                        coroutine.Resume();
                    }
                }
            }
        }

        /// <summary>Clears the objects of a scene before another is built, and time's scale.</summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            Time.timeScale = 1f;
        }
    }
}
