using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in and the game's singletons are shared state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
	/// <summary>
	/// Before any test touches the game, the user's folders (HOME, XDG_DATA_HOME) point at a new temporary folder.
	/// </summary>
	[ModuleInitializer]
	internal static void Init()
	{
		string home = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(home);
		Environment.SetEnvironmentVariable("HOME", home);
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(home, true);
	}
}

[CollectionDefinition("Game")]
public class GameCollection
{
}

/// <summary>
/// Base of the game's tests: each starts from an empty scene with Steam on and fresh.
/// </summary>
[Collection("Game")]
public abstract class GameTest
{
	protected GameTest()
	{
		UnityEngine.EngineLoop.Clear();
		SteamSDK.SetOn(true);
	}
}
