// Stand-in for the Unity engine's ContactPoint: one point where two colliders touch.
namespace UnityEngine
{
	public struct ContactPoint
	{
		public Collider thisCollider { get; set; }
		public Collider otherCollider { get; set; }
	}
}
