// Stand-in for Unity's services: Random (xorshift, repeatable with InitState), Debug (console and the
// log callbacks), LogType, Time, Application, SystemLanguage, SystemInfo, GUILayout.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Random
    {
        static uint s0, s1, s2, s3;
        static readonly object s_Lock = new object();

        static Random() { InitState(Environment.TickCount); }

        public static void InitState(int seed)
        {
            lock (s_Lock)
            {
                s0 = (uint)seed;
                s1 = s0 * 1812433253u + 1u;
                s2 = s1 * 1812433253u + 1u;
                s3 = s2 * 1812433253u + 1u;
            }
        }

        static uint Next()
        {
            lock (s_Lock)
            {
                uint t = s0 ^ (s0 << 11);
                s0 = s1; s1 = s2; s2 = s3;
                s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
                return s3;
            }
        }

        /// <summary>In [0, 1], both ends included.</summary>
        public static float value { get { return (Next() & 0x7FFFFF) / (float)0x7FFFFF; } }

        /// <summary>min included, max excluded (min when they are equal).</summary>
        public static int Range(int min, int max)
        {
            if (max > min) return min + (int)(Next() % (uint)(max - min));
            if (max < min) return min - (int)(Next() % (uint)(min - max));
            return min;
        }
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static partial class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        internal static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Deliver(text, "", type);
        }
    }

    public static partial class Time
    {
        internal static double s_Time;
        internal static float s_DeltaTime = Engine.Step;
        internal static int s_FrameCount;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
    }

    public enum SystemLanguage { Chinese, English, ChineseSimplified, ChineseTraditional }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback s_Registered;
        static string s_DataPath;

        public static event LogCallback logMessageReceived;

        /// <summary>The single handler of the old API (a new one replaces it).</summary>
        public static void RegisterLogCallback(LogCallback handler) { s_Registered = handler; }

        /// <summary>The callbacks run on the player loop's thread: a message from another thread is posted to it.</summary>
        internal static void Deliver(string condition, string stackTrace, LogType type)
        {
            if (s_Registered == null && logMessageReceived == null) return;
            if (!Engine.OnLoopThread) { Engine.Post(() => Deliver(condition, stackTrace, type)); return; }
            s_Registered?.Invoke(condition, stackTrace, type);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        /// <summary>Settable; by default a folder under the system temp folder, created on demand.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = s_DataPath ?? Path.Combine(Path.GetTempPath(), "UnityPersistentData");
                Directory.CreateDirectory(p);
                return p;
            }
            set { s_DataPath = value; }
        }

        public static bool isPlaying { get { return true; } }

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>Set by Quit; the host ends its loop when it sees it.</summary>
        public static bool quitRequested { get; set; }

        public static void Quit() { quitRequested = true; }
    }

    public static partial class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in PC"; } }
        public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
        public static string operatingSystem { get { return "Linux"; } }
    }

    public static partial class GUILayout
    {
        /// <summary>Nothing is drawn headless: the text is kept in Engine.Labels.</summary>
        public static void Label(string text) { Engine.Labels.Add(text); }
    }
}
