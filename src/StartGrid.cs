using UnityEngine;

/// <summary>
/// Start positions: rows of two behind the grid, facing its forward direction.
/// </summary>
public class StartGrid : MonoBehaviour
{
	public float rowSpacing = 6.0f;
	public float laneOffset = 2.5f;

	public Vector3 GetPlayerPosition(int index)
	{
		int row = index / 2;
		float side = (index % 2 == 0) ? -laneOffset : laneOffset;
		return transform.position - (rowSpacing * (row + 1)) * transform.forward + side * transform.right;
	}
}
