// Stand-in for Unity's Application, scenes' AsyncOperation, PlayerPrefs, Screen, SystemInfo, Time, Debug,
// and the Android activity behind AndroidJavaClass / AndroidJavaObject.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Set by the player: a writable folder.</summary>
        public static string persistentDataPath;
        /// <summary>Set by the player: the application package, a zip whose assets/ holds the streaming assets.</summary>
        public static string dataPath;

        public static void LoadLevel(string name) => Host.RequestScene(name);
        public static void LoadLevel(int index) => Host.RequestScene(Host.SceneName(index));

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { scene = name };
            Host.asyncOperations.Add(op);
            return op;
        }

        public static void Quit() => Host.Quitting = true;
    }

    /// <summary>A scene load: progress stops at 0.9 until allowSceneActivation, then the scene opens at the frame's end.</summary>
    public class AsyncOperation
    {
        internal string scene;
        /// <summary>
        /// Progress reads 0.9 from the start, unlike Unity, where it rises from 0 while loading.
        /// </summary>
        public float progress { get; internal set; } = 0.9f;
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are kept in memory only, unlike Unity's PlayerPrefs, which persist between runs.
        /// </summary>
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;

        public static string deviceModel =>
            File.Exists("/sys/class/dmi/id/product_name") ? File.ReadAllText("/sys/class/dmi/id/product_name").Trim() : Environment.MachineName;

        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    public static class Time
    {
        /// <summary>
        /// Always a fixed 1/30 s, unlike Unity, which gives the measured frame time.
        /// </summary>
        public static float deltaTime => 1f / 30f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Out.WriteLine("log: " + message);
    }

    public class AndroidJavaObject
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }

        /// <summary>The activity stand-in: prints and records the call.</summary>
        public void Call(string methodName, params object[] args)
        {
            // Nothing reaches Java: the call is recorded in Host.ActivityCalls and printed, unlike
            // Unity, which invokes the method on the Java object.
            string call = methodName + "(" + string.Join(", ", args.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture))) + ")";
            Host.ActivityCalls.Add(call);
            Host.Out.WriteLine("activity: " + call);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName) where T : class
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return new AndroidJavaObject("currentActivity") as T;
            throw new InvalidOperationException("no static " + className + "." + fieldName);
        }
    }
}
