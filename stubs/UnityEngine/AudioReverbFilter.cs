// Stand-in for the Unity engine's AudioReverbFilter: reverb settings on an audio source's object.
namespace UnityEngine
{
	public class AudioReverbFilter : Behaviour
	{
		public float density { get; set; } = 100;
		public float diffusion { get; set; } = 100;
	}
}
