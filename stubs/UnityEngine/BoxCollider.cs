// Stand-in for the Unity engine's BoxCollider: a box; rays hit its top face (treated as axis-aligned).
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 half = Vector3.Scale(transform.lossyScale, size) * 0.5f;
			Vector3 c = transform.TransformPoint(center);
			float top = c.y + System.Math.Abs(half.y);
			if (ray.direction.y >= 0 || ray.origin.y < top)
			{
				return false;
			}
			float distance = (top - ray.origin.y) / ray.direction.y;
			Vector3 point = ray.GetPoint(distance);
			if (distance > maxDistance || System.Math.Abs(point.x - c.x) > System.Math.Abs(half.x) || System.Math.Abs(point.z - c.z) > System.Math.Abs(half.z))
			{
				return false;
			}
			hit = new RaycastHit { point = new Vector3(point.x, top, point.z), normal = Vector3.up, distance = distance, collider = this };
			return true;
		}
	}
}
