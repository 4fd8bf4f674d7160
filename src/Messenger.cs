using System;
using System.Collections.Generic;

/// <summary>
/// Global event bus: listeners register by event name, with or without one argument.
/// Dispatching an event nobody listens to, or removing a listener that was never added, does
/// nothing.
/// </summary>
public static class Messenger
{
    private static Dictionary<string, List<Delegate>> m_eventTable = new Dictionary<string, List<Delegate>>();

    public static void AddListener(string eventType, Action handler)
    {
        addDelegate(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Action<T> handler)
    {
        addDelegate(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        removeDelegate(eventType, handler);
    }

    public static void RemoveListener<T>(string eventType, Action<T> handler)
    {
        removeDelegate(eventType, handler);
    }

    public static void DispatchEvent(string eventType)
    {
        foreach (Delegate d in getSnapshot(eventType))
        {
            // A listener removed by an earlier listener of this same dispatch is skipped.
            if (!isListening(eventType, d))
                continue;

            Action handler = d as Action;
            if (handler != null)
            {
                handler();
            }
        }
    }

    public static void DispatchEvent<T>(string eventType, T arg)
    {
        foreach (Delegate d in getSnapshot(eventType))
        {
            if (!isListening(eventType, d))
                continue;

            Action<T> handler = d as Action<T>;
            if (handler != null)
            {
                handler(arg);
            }
        }
    }

    static void addDelegate(string eventType, Delegate handler)
    {
        if (handler == null)
            return;

        List<Delegate> list;
        if (!m_eventTable.TryGetValue(eventType, out list))
        {
            list = new List<Delegate>();
            m_eventTable[eventType] = list;
        }
        list.Add(handler);
    }

    static void removeDelegate(string eventType, Delegate handler)
    {
        List<Delegate> list;
        if (handler == null || !m_eventTable.TryGetValue(eventType, out list))
            return;

        list.Remove(handler);
        if (list.Count == 0)
        {
            m_eventTable.Remove(eventType);
        }
    }

    /// <summary>
    /// Listeners are copied before the dispatch, because they often add or remove listeners (their
    /// own or other objects') while the event runs.
    /// </summary>
    static Delegate[] getSnapshot(string eventType)
    {
        List<Delegate> list;
        if (!m_eventTable.TryGetValue(eventType, out list))
            return new Delegate[0];
        return list.ToArray();
    }

    static bool isListening(string eventType, Delegate handler)
    {
        List<Delegate> list;
        return m_eventTable.TryGetValue(eventType, out list) && list.Contains(handler);
    }
}
