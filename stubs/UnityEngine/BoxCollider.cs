// Stand-in for the Unity engine's BoxCollider: a box; rays hit its top face (treated as axis-aligned).
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 half = Vector3.Scale(transform.lossyScale, size) * 0.5f;
			Vector3 c = transform.TransformPoint(center);
			float top = c.y + System.Math.Abs(half.y);
			if (direction.y >= 0 || origin.y < top)
			{
				return false;
			}
			float distance = (top - origin.y) / direction.y;
			Vector3 point = origin + direction * distance;
			if (System.Math.Abs(point.x - c.x) > System.Math.Abs(half.x) || System.Math.Abs(point.z - c.z) > System.Math.Abs(half.z))
			{
				return false;
			}
			hit = new RaycastHit { point = new Vector3(point.x, top, point.z), normal = Vector3.up, distance = distance };
			return true;
		}
	}
}
