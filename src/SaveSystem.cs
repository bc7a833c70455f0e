using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Writes save files to disk and keeps a copy in the Steam cloud under the file's name.
/// </summary>
public static class SaveSystem
{
    public static void Save(string fullPath, byte[] buffer, bool saveToSteamCloud, bool steamCloudOnly)
    {
        if (!steamCloudOnly)
        {
            try
            {
                string directory = Path.GetDirectoryName(fullPath);
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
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
            if (cloudStorage != null && cloudStorage.IsCloudEnabled())
            {
                cloudStorage.WriteFile(Path.GetFileName(fullPath), buffer);
            }
        }
    }
}
