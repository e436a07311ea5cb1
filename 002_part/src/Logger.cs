using UnityEngine;

/// <summary>
/// Game log output.
/// </summary>
class Logger
{
    public static void LogMsg(string msg)
    {
        Debug.Log(msg);
    }
}
