// Stand-in for the Unity engine's Application: levels built by the host's registered builders, and the data folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();

		public static string loadedLevelName { get; private set; } = "";

		public static string persistentDataPath
		{
			get
			{
				string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity3d");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// Stand-in only: the host's builder of the scene of a level.
		public static void RegisterLevel(string name, Action builder)
		{
			levels[name] = builder;
		}

		// Destroys the scene but DontDestroyOnLoad objects and runs the level's builder; during a frame, at its end.
		public static void LoadLevel(string name)
		{
			if (!levels.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' is not registered");
				return;
			}
			if (EngineLoop.inFrame)
			{
				EngineLoop.pendingLevel = name;
			}
			else
			{
				DoLoadLevel(name);
			}
		}

		internal static void DoLoadLevel(string name)
		{
			foreach (GameObject go in EngineLoop.scene.ToArray())
			{
				if (go.transform.parent == null && !go.keepOnLoad)
				{
					Object.Destroy(go);
				}
			}
			EngineLoop.DestroyPending();
			loadedLevelName = name;
			levels[name]();
		}

		internal static void Clear()
		{
			loadedLevelName = "";
		}
	}
}
