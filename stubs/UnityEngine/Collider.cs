// Stand-in for the Unity engine's Collider: base of the shapes that touch and trigger.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The ray's hit point on this collider, if any; plain colliders have no shape.
		internal virtual bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return false;
		}
	}
}
