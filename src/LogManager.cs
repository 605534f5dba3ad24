/*
 * The game's log: messages, warnings and errors go to the engine's console.
 */
using UnityEngine;

public static class LogManager
{
    public static void Initial()
    {
        Log("LogManager Initial.");
    }

    public static void Log(string msg)
    {
        Debug.Log(msg);
    }

    public static void LogWarning(string msg)
    {
        Debug.LogWarning(msg);
    }

    public static void LogError(string msg)
    {
        Debug.LogError(msg);
    }
}
