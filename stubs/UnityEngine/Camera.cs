// Stand-in for the Unity engine's Camera: a view into the scene.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60;
	}
}
