using UnityEngine;

/// <summary>
/// Fixed camera beside the track that follows the player with its view during replays.
/// </summary>
public class ReplayCamera : MonoBehaviour
{
	public void UpdateCamera(LogicPlayer player)
	{
		transform.LookAt(player.transform.position);
	}
}
