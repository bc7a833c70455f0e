using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Writes save files to disk and, with saveToSteamCloud while Steam is on, a copy to the Steam cloud
/// under the file's name; steamCloudOnly skips the file on disk.
/// </summary>
public static class SaveSystem
{
    public static void Save(string fullPath, byte[] buffer, bool saveToSteamCloud, bool steamCloudOnly)
    {
        if (!steamCloudOnly)
        {
            try
            {
                File.WriteAllBytes(fullPath, buffer);
            }
            catch (Exception e)
            {
                Debug.LogError("Error writing " + fullPath + ": " + e.Message);
            }
        }

        if (saveToSteamCloud && SteamSDK.Instance != null && SteamSDK.Instance.API != null)
        {
            SteamCloudStorage cloudStorage = SteamSDK.Instance.API.CloudStorage;
            if (cloudStorage.IsCloudEnabled())
            {
                cloudStorage.WriteFile(Path.GetFileName(fullPath), buffer);
            }
        }
    }
}
