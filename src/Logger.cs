using UnityEngine;

/// <summary>
/// Writes a message to the Unity log, tagged with its channel.
/// </summary>
public static class Logger
{
    public static void Log(LogChannels channel, string message)
    {
        Debug.Log("[" + channel + "] " + message);
    }
}
