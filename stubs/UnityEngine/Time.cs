// Stand-in for the Unity engine's Time: frame timing, advanced by EngineLoop.Step.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}
}
