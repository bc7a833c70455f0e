// Stand-in for the Unity engine's Physics: ray casts against the top faces of the scene's box colliders.
namespace UnityEngine
{
	public static class Physics
	{
		// The nearest hit of the ray on an enabled collider.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				RaycastHit hit;
				if (c.enabled && c.Raycast(origin, direction.normalized, out hit) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}
	}
}
