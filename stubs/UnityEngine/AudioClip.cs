// Stand-in for the Unity engine's AudioClip: a blank placeholder for a sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip()
		{
		}

		public AudioClip(string name)
		{
			this.name = name;
		}

		public float length { get; set; } = 1;
	}
}
