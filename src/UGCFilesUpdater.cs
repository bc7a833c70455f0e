using UnityEngine;
using System.IO;

/// <summary>
/// Keeps the folder of downloaded tracks up to date with the Steam Workshop tracks the user is
/// subscribed to.
/// </summary>
public class UGCFilesUpdater
{
	public const string UGCTracksFolder = "DownloadedTracks";
	public const string TrackFileExtension = ".track";

	private static UGCFilesUpdater instance = new UGCFilesUpdater();

	public static UGCFilesUpdater Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// The folder is made when missing.
	/// </summary>
	public static string GetUGCTracksDir()
	{
		string dir = Path.Combine(Application.persistentDataPath, UGCTracksFolder);
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>
	/// Copies the track files of every subscribed item into the downloaded tracks folder; without
	/// Steam there is nothing to copy.
	/// </summary>
	public void StartUpdatingUGCFiles()
	{
		string dir = GetUGCTracksDir();
		if ( SteamSDK.Instance == null || SteamSDK.Instance.API == null )
		{
			return;
		}

		foreach ( string itemFolder in SteamSDK.Instance.API.UGC.GetSubscribedItemFolders() )
		{
			foreach ( string file in Directory.GetFiles(itemFolder) )
			{
				if ( Path.GetExtension(file).ToLower() == TrackFileExtension )
				{
					File.Copy(file, Path.Combine(dir, Path.GetFileName(file)), true);
				}
			}
		}
	}
}
