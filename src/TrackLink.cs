using UnityEngine;

/// <summary>
/// Stretch of the track between two consecutive nodes.
/// </summary>
public class TrackLink
{
	private TrackNode prev;
	private TrackNode next;
	private float startDistance;

	public TrackLink(TrackNode prev, TrackNode next, float startDistance)
	{
		this.prev = prev;
		this.next = next;
		this.startDistance = startDistance;
	}

	public TrackNode Prev { get { return prev; } }
	public TrackNode Next { get { return next; } }
	/// <summary>
	/// Distance along the track from the start line to Prev.
	/// </summary>
	public float StartDistance { get { return startDistance; } }

	public float Length
	{
		get { return Vector3.Distance(prev.transform.position, next.transform.position); }
	}

	/// <summary>
	/// Position in link coordinates, on the ground plane: x across (-1 at the left edge, 1 at the right
	/// edge), y along (0 at Prev, 1 at Next, clamped).
	/// </summary>
	public Vector2 GetUV(Vector3 position)
	{
		Vector3 along = Flat(next.transform.position - prev.transform.position);
		Vector3 offset = Flat(position - prev.transform.position);
		float length = along.magnitude;
		along.Normalize();
		float v = Mathf.Clamp01(Vector3.Dot(offset, along) / length);
		Vector3 right = new Vector3(along.z, 0.0f, -along.x);
		float halfWidth = 0.5f * Mathf.Lerp(prev.width, next.width, v);
		return new Vector2(Vector3.Dot(offset, right) / halfWidth, v);
	}

	/// <summary>
	/// Distance on the ground plane from position to the link's centre line.
	/// </summary>
	public float DistanceTo(Vector3 position)
	{
		Vector2 uv = GetUV(position);
		Vector3 closest = Vector3.Lerp(prev.transform.position, next.transform.position, uv.y);
		return Flat(position - closest).magnitude;
	}

	static Vector3 Flat(Vector3 v)
	{
		return new Vector3(v.x, 0.0f, v.z);
	}
}
