using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Writes lines to the Unity log and to every added listener.
/// </summary>
public static class Logger
{
    private static readonly List<ILogListener> _listeners = new List<ILogListener>();

    public static void AddListener(ILogListener listener)
    {
        _listeners.Add(listener);
    }

    public static void RemoveListener(ILogListener listener)
    {
        _listeners.Remove(listener);
    }

    public static void LogInfo(string text)
    {
        Debug.Log(text);
        SendToListeners(text);
    }

    public static void LogError(string text)
    {
        Debug.LogError(text);
        SendToListeners(text);
    }

    /// <summary>
    /// Formats only here: plain text (e.g. exception text) may hold braces.
    /// </summary>
    public static void LogError(string format, params object[] args)
    {
        LogError(string.Format(format, args));
    }

    public static void Assert(bool condition, string text)
    {
        if (!condition)
            LogError(text);
    }

    private static void SendToListeners(string text)
    {
        foreach (var listener in _listeners.ToArray())
            listener.Log(text);
    }
}
