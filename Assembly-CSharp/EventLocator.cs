/*
 * Publish and subscribe by string key. Subscribe appends a handler to the list for a name, Perform
 * calls every handler on that list with one optional argument, and Unsubscribe removes one
 * registration. A single shared instance is created lazily the first time Inst is read.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Simple event bus: handlers subscribe by event name.
/// </summary>
public class EventLocator
{
    private static EventLocator _inst;

    /// <summary>
    /// A name's list is created on its first Subscribe and is kept even after it empties. A handler
    /// added twice is called twice and needs two Unsubscribe calls.
    /// </summary>
    private readonly Dictionary<string, List<Action<object>>> _handlers = new Dictionary<string, List<Action<object>>>();

    public static EventLocator Inst
    {
        get { return _inst ?? (_inst = new EventLocator()); }
    }

    public void Subscribe(string name, Action<object> handler)
    {
        List<Action<object>> list;
        if (!_handlers.TryGetValue(name, out list))
        {
            list = new List<Action<object>>();
            _handlers.Add(name, list);
        }
        list.Add(handler);
    }

    public void Unsubscribe(string name, Action<object> handler)
    {
        List<Action<object>> list;
        if (_handlers.TryGetValue(name, out list))
            list.Remove(handler);
    }

    public void Perform(string name)
    {
        Perform(name, null);
    }

    public void Perform(string name, object arg)
    {
        List<Action<object>> list;
        // Performing a name that has never been subscribed does nothing and raises no error.
        if (!_handlers.TryGetValue(name, out list))
            return;
        // Копия: обработчики могут отписываться во время вызова
        foreach (var handler in list.ToArray())
            handler(arg);
    }
}
