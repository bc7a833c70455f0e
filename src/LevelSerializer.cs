using UnityEngine;
using System.IO;

/// <summary>
/// Where the player's own track files are kept.
/// </summary>
public static class LevelSerializer
{
	public const string TracksFolder = "Tracks";

	/// <summary>
	/// The folder is made when missing.
	/// </summary>
	public static string GetTracksDir()
	{
		string dir = Path.Combine(Application.persistentDataPath, TracksFolder);
		Directory.CreateDirectory(dir);
		return dir;
	}
}
