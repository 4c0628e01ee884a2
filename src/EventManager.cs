/*
 * Keeps one combined delegate per event name in a static dictionary that the whole game shares.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Named game events: Trigger calls every listener registered for the name.
/// </summary>
public class EventManager
{
    private static Dictionary<string, Action<object[]>> m_EventDic = new Dictionary<string, Action<object[]>>();

    public static void AddListener(string name, Action<object[]> callback)
    {
        Action<object[]> action;
        m_EventDic.TryGetValue(name, out action);
        // For a new name TryGetValue leaves null, and null + callback is just callback. Adding the
        // same callback twice makes it run twice.
        m_EventDic[name] = action + callback;
    }

    public static void RemoveListener(string name, Action<object[]> callback)
    {
        Action<object[]> action;
        if (m_EventDic.TryGetValue(name, out action))
        {
            // Removes the most recently added copy; once the last one is gone the entry stays as
            // null, and Trigger skips it.
            m_EventDic[name] = action - callback;
        }
    }

    public static void Trigger(string name, params object[] args)
    {
        Action<object[]> action;
        if (m_EventDic.TryGetValue(name, out action) && action != null)
        {
            action(args);
        }
    }
}
