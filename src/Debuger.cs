/*
 * Thin wrappers around UnityEngine.Debug's Log, LogError and LogWarning, with and without a
 * context object. Each one forwards only while AppConst.bLog is true; otherwise the message is
 * dropped.
 */
using UnityEngine;
public class Debuger
{
    public Debuger()
    {
    }
    /// <summary>
    /// The flag is read on every call, so changing AppConst.bLog at runtime takes effect right
    /// away.
    /// </summary>
    public static void Log(object message)
    {
        if (AppConst.bLog)
        {
            Debug.Log(message);

        }
    }
    public static void Log(object message, UnityEngine.Object context)
    {
        if (AppConst.bLog)
        {
            Debug.Log( message,  context);
        }
            
    }
    public static void LogError(object message)
    {
        if (AppConst.bLog)
        {
            Debug.LogError(message);

        }
    }
    public static void LogError(object message, UnityEngine.Object context)
    {
        if (AppConst.bLog)
        {
            Debug.LogError(message, context);
        }

    }
    public static void LogWarning(object message)
    {
        if (AppConst.bLog)
        {
            Debug.LogWarning(message);

        }
    }
    public static void LogWarning(object message, UnityEngine.Object context)
    {
        if (AppConst.bLog)
        {
            Debug.LogWarning(message, context);
        }
    }
}
