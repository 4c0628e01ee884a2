/*
 * Wraps Unity's Debug logging. Each message passes through Format, which can add the current stack
 * trace when isShowStack is on.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's log: Log is written only while useLog is on, warnings and errors always.
/// </summary>
public class Debugger
{
    public static bool useLog = true;
    public static bool isShowStack = false;

    public static void Log(object message)
    {
        if (!useLog)
        {
            return;
        }
        Debug.Log(Format(message == null ? "null" : message.ToString()));
    }

    public static void Log(string format, params object[] args)
    {
        if (!useLog)
        {
            return;
        }
        // With no args the format string is logged as it is, so braces in a plain message do not
        // make string.Format throw.
        Debug.Log(Format(args == null || args.Length == 0 ? format : string.Format(format, args)));
    }

    public static void LogWarning(string message)
    {
        Debug.LogWarning(Format(message));
    }

    public static void LogError(string format, params object[] args)
    {
        Debug.LogError(Format(args == null || args.Length == 0 ? format : string.Format(format, args)));
    }

    private static string Format(string message)
    {
        if (isShowStack)
        {
            // The trace is taken here, so it also includes the Format and logging frames.
            return message + "\n" + Environment.StackTrace;
        }
        return message;
    }
}
