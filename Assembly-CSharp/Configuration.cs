/*
 * Sets up the game's runtime environment once: frame rate, forwarding of Unity exceptions to
 * Logger, screen and TCP log listeners, and the XML config file under Application.dataPath. Init
 * must run before the config or the listeners are used. It enables screen logging first, so errors
 * logged while loading the config reach the screen listener. The config can then switch screen
 * logging off or add TCP logging. OnGUI callers use DrawDebugTextOnScreen to toggle and draw the
 * on-screen log.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public static class Configuration
{
    public const bool IsDebugEnabled = true;

    private static bool _isInited;

    private static ScreenLogListener _screenListener;
    private static TcpLogListener _tcpListener;

    private static string _dataPath;
    public static string LogFileName;
    public static string ConfigFileName;
    public static ConfigurationInfo Config;
    private static bool _isShowLog = false;

    public static void InitPaths()
    {
        _dataPath = Application.dataPath;
        LogFileName = string.Format("{0}/file.log", _dataPath);
        ConfigFileName = string.Format("{0}/config.xml", _dataPath);
    }

    private static ConfigurationInfo CreateConfigFile()
    {
        var config = new ConfigurationInfo();
        config.DebuggingIsEnableScreen = 1;
        config.DebuggingIsEnableTcp = 0;
        config.DebuggingTcpHost = "192.168.1.33";
        config.DebuggingTcpPort = 444;

        try
        {
            var xs = new XmlSerializer(typeof (ConfigurationInfo));
            // CreateNew throws if the file already exists. So when an unreadable config is being
            // replaced, the error is logged and the defaults are returned without being written.
            using (var fs = new FileStream(ConfigFileName, FileMode.CreateNew))
            {
                xs.Serialize(fs, config);
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ex.ToString());
        }

        return config;
    }

    private static void LoadConfigFile()
    {
        if (!File.Exists(ConfigFileName))
        {
            Config = CreateConfigFile();
            return;
        }

        var xs = new XmlSerializer(typeof(ConfigurationInfo));
        try
        {
            using (var fs = new FileStream(ConfigFileName, FileMode.Open))
            {
                Config = xs.Deserialize(fs) as ConfigurationInfo;
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ex.ToString());
            Config = CreateConfigFile();
        }
    }

    static void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Only exceptions are forwarded here; other Unity log messages are ignored.
        if (type == LogType.Exception)
        {
            Logger.LogError(logString + "\n" + stackTrace);
        }
    }

    private static void EnableScreenLogging()
    {
        if (_screenListener == null)
        {
            _screenListener = new ScreenLogListener(15);
        }

        Logger.AddListener(_screenListener);
    }

    private static void DisableScreenLogging()
    {
        Logger.RemoveListener(_screenListener);
    }

    public static void Init()
    {
        // Repeated calls, such as from several ConfigurationBehaviour instances, return here
        // without registering listeners again.
        if (_isInited)
        {
            return;
        }

        Application.targetFrameRate = 60;

        Application.RegisterLogCallback(HandleLog);

        EnableScreenLogging();
        
        // The paths must be set before LoadConfigFile reads ConfigFileName.
        InitPaths();

        LoadConfigFile();
        // Only an explicit 0 turns screen logging off, and only exactly 1 turns TCP on; any other
        // value keeps screen logging and leaves TCP off.
        if (Config.DebuggingIsEnableScreen == 0)
            DisableScreenLogging();
        if (Config.DebuggingIsEnableTcp == 1)
        {
            _tcpListener = new TcpLogListener(Config.DebuggingTcpHost, Config.DebuggingTcpPort);
            Logger.AddListener(_tcpListener);
        }

        _isInited = true;
    }

    public static void OnExit()
    {
        Logger.LogInfo("Starting exiting...");
        if (_tcpListener != null)
            _tcpListener.CloseTcpConnection();
    }

    public static void SetOrthographicCamera()
    {
        Camera.main.orthographicSize = Application.platform == RuntimePlatform.IPhonePlayer ? 480 : 350;
    }

    private static int _lastMouseClickFrameCount = -1;

    public static void DrawDebugTextOnScreen(MonoBehaviour behaviour)
    {
        Vector3 fromMousePosition;
        // OnGUI can run several times per frame, so the frame check keeps one click from toggling
        // the log more than once.
        if (_lastMouseClickFrameCount != Time.frameCount && InputHelper.IsClickOrTouch(out fromMousePosition, false))
        {
            _lastMouseClickFrameCount = Time.frameCount;
            if (new Rect(0, Screen.height - 20, 80, 20).Contains(fromMousePosition.ToVector2()))
            {
                _isShowLog = !_isShowLog;
            }
        }
        // Before Init there is no screen listener, so nothing is drawn.
        if (_screenListener == null)
            return;
        
        if (_isShowLog)
        {
            GUI.Label(new Rect(2, 20, 250, 400), _screenListener.GetString());
        }
    }
}
