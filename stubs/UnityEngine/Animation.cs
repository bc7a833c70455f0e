// Stand-in for the Unity engine's Animation: plays the object's default animation; nothing moves.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }

		public bool Play()
		{
			isPlaying = enabled;
			return isPlaying;
		}
	}
}
