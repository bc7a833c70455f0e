using UnityEngine;

/// <summary>
/// The logic track: a closed loop of its TrackNode children, in their order, the first one on the
/// start line.
/// </summary>
public class Track : MonoBehaviour
{
	private TrackNode[] nodes;
	private TrackLink[] links;
	private float trackLength;

	void Awake()
	{
		nodes = GetComponentsInChildren<TrackNode>(true);
		for (int i = 0; i < nodes.Length; i++)
		{
			TrackNode next = nodes[(i + 1) % nodes.Length];
			nodes[i].next = next;
			next.prev = nodes[i];
		}

		links = new TrackLink[nodes.Length];
		trackLength = 0.0f;
		for (int i = 0; i < nodes.Length; i++)
		{
			nodes[i].CalculateTransform();
			links[i] = new TrackLink(nodes[i], nodes[i].next, trackLength);
			trackLength += links[i].Length;
		}
	}

	public float TrackLength
	{
		get { return trackLength; }
	}

	/// <summary>
	/// The link whose centre line is nearest to position.
	/// </summary>
	public TrackLink GetLink(Vector3 position)
	{
		TrackLink best = null;
		float bestDistance = float.MaxValue;
		foreach (TrackLink link in links)
		{
			float distance = link.DistanceTo(position);
			if (distance < bestDistance)
			{
				bestDistance = distance;
				best = link;
			}
		}
		return best;
	}
}
