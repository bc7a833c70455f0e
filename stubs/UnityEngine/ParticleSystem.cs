// Stand-in for the Unity engine's ParticleSystem: an effect that plays; nothing is drawn here.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public void Play()
		{
		}

		public void Play(bool withChildren)
		{
		}
	}
}
