using UnityEngine;

/// <summary>
/// Holds the level's pick-ups (its children) and switches them on, off and back in place.
/// </summary>
public class PickUpManager : MonoBehaviour 
{
	public void EnablePickUps(bool enable)
	{
		foreach (PickUpItem item in GetComponentsInChildren<PickUpItem>(true))
		{
			item.gameObject.SetActive(enable);
		}
	}
	
	public void RespawnPickUps()
	{
		foreach (PickUpItem item in GetComponentsInChildren<PickUpItem>(true))
		{
			item.Respawn();
		}
	}
}
