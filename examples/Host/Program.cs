using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The example host: the engine's part and no more. It registers the levels it builds, loads the menu
/// level and runs frames, pressing what a player would: Return on the initial screen, then Ctrl+F2 on
/// the main menu, which runs the stats-gathering race through stats.txt and comes back to the menu. The
/// stats run leaves as a race quit through the menu does, so the menu opens on its first screen.
/// </summary>
public static class Program
{
	const float FrameTime = 0.02f;
	const int MaxFrames = 100000;

	public static int Main(string[] args)
	{
		MenuLevel.Register();
		RaceLevel.Register();
		Application.LoadLevel(MenuLevel.Name);

		string level = null;
		string screen = null;
		bool raced = false;
		for (int frame = 0; frame < MaxFrames; frame++)
		{
			EngineLoop.Step(FrameTime);
			if (Application.loadedLevelName != level)
			{
				level = Application.loadedLevelName;
				raced = raced || level != MenuLevel.Name;
				Console.WriteLine("Level loaded: " + level);
			}

			MenuManager menu = UnityEngine.Object.FindObjectOfType(typeof(MenuManager)) as MenuManager;
			ScreenType? shown = menu != null && menu.CurrentScreen != null ? menu.CurrentScreenType : (ScreenType?)null;
			if (shown != null && shown.ToString() != screen)
			{
				screen = shown.ToString();
				Console.WriteLine("Screen: " + screen);
				if (raced)
				{
					return PrintStats();
				}
			}
			Input.SetKey(KeyCode.Return, !raced && shown == ScreenType.InitialScreen);
			Input.SetKey(KeyCode.LeftControl, !raced && shown == ScreenType.MainMenu);
			Input.SetKey(KeyCode.F2, !raced && shown == ScreenType.MainMenu);
		}
		Console.WriteLine("Frame limit reached");
		return 1;
	}

	/// <summary>
	/// Prints the newest stats file of the folder the stats are saved in.
	/// </summary>
	static int PrintStats()
	{
		string folder = Path.GetDirectoryName(StatsGatheringResults.GetFilePath("Stats"));
		string[] files = Directory.GetFiles(folder, "*.csv");
		if (files.Length == 0)
		{
			Console.WriteLine("No stats file in " + folder);
			return 1;
		}
		Array.Sort(files, (a, b) => File.GetLastWriteTimeUtc(a).CompareTo(File.GetLastWriteTimeUtc(b)));
		string path = files[files.Length - 1];
		Console.WriteLine("Stats written to " + path);
		foreach (string line in File.ReadAllLines(path))
		{
			Console.WriteLine(line);
		}
		return 0;
	}
}
