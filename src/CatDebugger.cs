/*
 * Callers log through these static methods instead of calling Debug directly. Setting useLog to
 * false at any time silences Log, LogFormat and LogWarning from their next call on.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's log front end. Every line goes through UnityEngine.Debug; useLog switches off the
/// plain and warning lines, errors and exceptions are always written.
/// </summary>
public class CatDebugger
{
    /// <summary>
    /// This flag is public and static, so any code can flip it, and it starts switched on.
    /// </summary>
    public static bool useLog = true;

    public static void Log(object _message)
    {
        if (useLog)
        {
            Debug.Log(_message);
        }
    }

    public static void LogFormat(string _format, params object[] _args)
    {
        if (useLog)
        {
            // Formatting happens only when logging is on, so a disabled log skips the
            // string.Format cost.
            Debug.Log(string.Format(_format, _args));
        }
    }

    public static void LogWarning(object _message)
    {
        if (useLog)
        {
            Debug.LogWarning(_message);
        }
    }

    public static void LogWarning(object _message, UnityEngine.Object _context)
    {
        if (useLog)
        {
            Debug.LogWarning(_message, _context);
        }
    }

    public static void LogError(object _message)
    {
        Debug.LogError(_message);
    }

    public static void LogError(string _message, UnityEngine.Object _context)
    {
        Debug.LogError(_message, _context);
    }

    public static void LogError(string _format, params object[] _args)
    {
        // With no arguments the format string is logged as is, so a message containing braces
        // never reaches string.Format, which could throw on them.
        Debug.LogError(_args.Length == 0 ? _format : string.Format(_format, _args));
    }

    public static void LogException(Exception _exception)
    {
        Debug.LogException(_exception);
    }
}

namespace CatLib.Debugger.Core
{
}

namespace CatLib.Delegate
{
}
