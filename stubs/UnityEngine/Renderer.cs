// Stand-in for the Unity engine's Renderer: whether an object is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}
}
