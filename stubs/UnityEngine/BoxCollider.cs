// Stand-in for the Unity engine's BoxCollider: a box, taken as its axis-aligned world bounds; rays hit its top face.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// The centre of the box in the world and the half sizes of its bounds there.
		internal void GetWorldBox(out Vector3 c, out Vector3 half)
		{
			Vector3 h = Vector3.Scale(transform.lossyScale, size) * 0.5f;
			Quaternion r = transform.rotation;
			c = transform.TransformPoint(center);
			half = Abs(r * new Vector3(h.x, 0, 0)) + Abs(r * new Vector3(0, h.y, 0)) + Abs(r * new Vector3(0, 0, h.z));
		}

		static Vector3 Abs(Vector3 v)
		{
			return new Vector3(System.Math.Abs(v.x), System.Math.Abs(v.y), System.Math.Abs(v.z));
		}

		internal override bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 c, half;
			GetWorldBox(out c, out half);
			float top = c.y + half.y;
			if (direction.y >= 0 || origin.y < top)
			{
				return false;
			}
			float distance = (top - origin.y) / direction.y;
			Vector3 point = origin + direction * distance;
			if (System.Math.Abs(point.x - c.x) > half.x || System.Math.Abs(point.z - c.z) > half.z)
			{
				return false;
			}
			hit = new RaycastHit { point = new Vector3(point.x, top, point.z), normal = Vector3.up, distance = distance };
			return true;
		}
	}
}
