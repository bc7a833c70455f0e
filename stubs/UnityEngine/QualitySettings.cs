// Stand-in for the Unity engine's QualitySettings: a fixed list of quality levels and the current one.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static int level = 3;

		public static string[] names
		{
			get { return new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; }
		}

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			level = index;
		}
	}
}
