// Stand-in for the Unity engine (not the real engine): Application (platform, paths, language, log
// callback, OpenURL, Quit, LoadLevel), Screen, Time (1/60 s a frame), Resources (assets registered
// through Player) and Debug (one line each to standard output and to the log callback).
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        English = 10,
        Russian = 30,
        Unknown = 42
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logCallback;

        public static RuntimePlatform platform
        {
            get { return Player.Platform; }
        }

        public static bool isEditor
        {
            // Here this is true on every platform except Android and iPhone, so a standalone
            // player such as WindowsPlayer counts as the editor; in Unity it is true only inside
            // the editor.
            get { return platform != RuntimePlatform.Android && platform != RuntimePlatform.IPhonePlayer; }
        }

        /// <summary>Russian when the machine's language (LANG) starts with "ru", else English.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var lang = Environment.GetEnvironmentVariable("LANG");
                return lang != null && lang.StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;
            }
        }

        public static string dataPath
        {
            get { return Player.DataPath; }
        }

        public static string persistentDataPath
        {
            get { return Player.DataPath; }
        }

        public static int targetFrameRate { get; set; }

        public static void RegisterLogCallback(LogCallback handler)
        {
            logCallback = handler;
        }

        public static void OpenURL(string url)
        {
            // This only logs the address, unlike Unity, which opens it in a browser.
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            Player.IsQuitRequested = true;
            Debug.Log("Application.Quit");
        }

        /// <summary>Loads at the end of the frame; an unknown name logs an error and loads nothing.</summary>
        public static void LoadLevel(string name)
        {
            if (Player.scenes.ContainsKey(name))
                Player.pendingScene = name;
            else
                Debug.LogError(string.Format("Level '{0}' (-1) couldn't be loaded because it has not been added to the build settings.", name));
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return Player.screenWidth; }
        }

        public static int height
        {
            get { return Player.screenHeight; }
        }
    }

    public static class Time
    {
        internal static int frames;
        private static float _fixedDeltaTime = 0.02f;

        internal static double now
        {
            get { return frames / 60.0; }
        }

        public static float deltaTime
        {
            // This is fixed at 1/60 s, whatever targetFrameRate holds or however long a frame
            // took; Unity measures the last frame instead.
            get { return 1f / 60f; }
        }

        public static float time
        {
            get { return (float)now; }
        }

        public static int frameCount
        {
            get { return frames; }
        }

        public static float fixedDeltaTime
        {
            get { return _fixedDeltaTime; }
            set { _fixedDeltaTime = value; }
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object asset;
            return Player.resources.TryGetValue(path, out asset) ? asset : null;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var asset = Load(path);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>
        /// This frees nothing here, unlike Unity, which unloads assets that are no longer
        /// referenced.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, "", message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, "WARNING: ", message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, "ERROR: ", message);
        }

        /// <summary>Prints "EXCEPTION: Type: message"; the callback gets the stack trace too.</summary>
        public static void LogException(Exception exception)
        {
            var condition = exception.GetType().Name + ": " + exception.Message;
            Console.Out.WriteLine("EXCEPTION: " + condition);
            if (Application.logCallback != null)
                Application.logCallback(condition, exception.StackTrace ?? "", LogType.Exception);
        }

        private static void Write(LogType type, string prefix, object message)
        {
            var text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(prefix + text);
            if (Application.logCallback != null)
                Application.logCallback(text, "", type);
        }
    }
}
