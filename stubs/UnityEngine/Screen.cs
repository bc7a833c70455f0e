// Stand-in for the Unity engine's Screen: a fixed list of resolutions; SetResolution stores the choice.
namespace UnityEngine
{
	public static class Screen
	{
		static readonly int[,] sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1920, 1080 } };

		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; private set; }

		public static Resolution[] resolutions
		{
			get
			{
				Resolution[] list = new Resolution[sizes.GetLength(0)];
				for (int i = 0; i < list.Length; i++)
				{
					list[i] = new Resolution { width = sizes[i, 0], height = sizes[i, 1] };
				}
				return list;
			}
		}

		/// <summary>
		/// Applies at once here; the engine switches only after the current frame.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}
}
