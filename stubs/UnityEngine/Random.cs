// Stand-in for the Unity engine's Random: a seeded generator.
namespace UnityEngine
{
	public static class Random
	{
		static int currentSeed = System.Environment.TickCount;
		static System.Random generator = new System.Random(currentSeed);

		// Setting it restarts the sequence.
		public static int seed
		{
			get { return currentSeed; }
			set
			{
				currentSeed = value;
				generator = new System.Random(value);
			}
		}

		// The maximum is exclusive.
		public static int Range(int min, int max)
		{
			return min >= max ? min : generator.Next(min, max);
		}
	}
}
