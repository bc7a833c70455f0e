// Stand-in for the Unity engine's ParticleSystem: an effect that plays and stops; nothing is drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			Play(true);
		}

		// With children, the particle systems under this object play too.
		public void Play(bool withChildren)
		{
			isPlaying = true;
			if (withChildren)
			{
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
				{
					p.isPlaying = true;
				}
			}
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
