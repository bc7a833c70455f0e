using UnityEngine;

/// <summary>
/// Object a power-up leaves in the world (spill, mine, trap, missile), owned by the car that used it.
/// </summary>
public abstract class BasePowerUpObject : MonoBehaviour
{
	protected Car owner;
	
	public Car Owner
	{
		get { return owner; }
		set { owner = value; }
	}
	
	public abstract PowerUpType Type
	{
		get;
	}
	
	/// <summary>
	/// Casts a ray down from position; on a hit, position and normal take the ground point and its normal.
	/// </summary>
	public static bool FindGroundPos(ref Vector3 position, ref Vector3 normal)
	{
		RaycastHit hit;
		if (!Physics.Raycast(position, Vector3.down, out hit))
		{
			return false;
		}
		
		position = hit.point;
		normal = hit.normal;
		return true;
	}
}
