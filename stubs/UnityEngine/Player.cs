// Stand-in for the engine's player loop and services (Time, Debug, Application, PlayerPrefs,
// JsonUtility, the inspector attributes). Player is the stand-in's own entry point: the start and
// the tests call Player.RunFrame() where the engine would run a frame. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Drops every object of the scene, as loading a new scene would.</summary>
        public static void NewScene()
        {
            objects.Clear();
            coroutines.Clear();
        }

        /// <summary>
        /// One frame: Awake and OnEnable of behaviours new to the scene, their Start, then Update of
        /// all, the coroutines, and LateUpdate of all. Only enabled behaviours on active objects run;
        /// an exception is logged and the frame goes on.
        /// </summary>
        public static void RunFrame()
        {
            foreach (Behaviour b in Behaviours().Where(b => !b.awoken && b.gameObject.activeInHierarchy))
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.enabled) Call(b, "OnEnable");
            }
            foreach (Behaviour b in Behaviours().Where(b => b.awoken && !b.started && Runs(b)))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (Behaviour b in Behaviours().Where(Runs)) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!Step(c)) coroutines.Remove(c);
            }
            foreach (Behaviour b in Behaviours().Where(Runs)) Call(b, "LateUpdate");
        }

        internal static Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            if (Step(coroutine)) coroutines.Add(coroutine);
            return coroutine;
        }

        /// <summary>Runs a coroutine to its next yield unless it waits on an unfinished operation.</summary>
        private static bool Step(Coroutine c)
        {
            if (c.routine.Current is AsyncOperation op && !op.isDone) return true;
            try
            {
                return c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
        }

        private static List<Behaviour> Behaviours() =>
            objects.SelectMany(g => g.components).OfType<Behaviour>().ToList();

        private static bool Runs(Behaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        private static void Call(Behaviour b, string method)
        {
            for (Type t = b.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (m == null) continue;
                try
                {
                    m.Invoke(b, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException);
                }
                return;
            }
        }
    }

    public class AsyncOperation
    {
        internal System.Threading.Tasks.Task task;
        public bool isDone => task.IsCompleted;
    }

    public static class Time
    {
        public static float deltaTime => 1f / 60f;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogError(object message) => Write(message, LogType.Error);

        private static void Write(object message, LogType type)
        {
            string text = message is Exception e ? $"{e.GetType().Name}: {e.Message}" : message?.ToString();
            Console.WriteLine(type == LogType.Log ? text : $"[{type}] {text}");
            Application.RaiseLog(text, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);

        /// <summary>No browser here: logs the URL it would open.</summary>
        public static void OpenURL(string url) => Debug.Log($"OpenURL: {url}");
    }

    /// <summary>Kept in memory and written to PlayerPrefs.json beside the program by Save.</summary>
    public static class PlayerPrefs
    {
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        private static Dictionary<string, string> prefs;

        private static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") =>
            Prefs.TryGetValue(key, out string value) ? value : defaultValue;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static void DeleteAll() => Prefs.Clear();
        public static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(Prefs));
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) =>
            JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
