// Stand-in for the Unity engine's Rigidbody: a body moved by its velocity each frame (no forces, gravity or collisions).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1;
		public Vector3 worldCenterOfMass { get { return transform.position; } }

		// One frame step: the velocity moves the body.
		internal void Step(float dt)
		{
			transform.position += velocity * dt;
		}
	}
}
