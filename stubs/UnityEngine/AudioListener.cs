// Stand-in for the Unity engine's AudioListener: the ears of the scene, with the master volume.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}
}
