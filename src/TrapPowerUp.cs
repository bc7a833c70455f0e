using UnityEngine;

/// <summary>
/// One-shot power-up that drops a spring trap aligned to the ground under the given position.
/// </summary>
public class TrapPowerUp : IPowerUp 
{
	private bool		used;
	private Object 		trapObject;
	private RaceManager raceManager;
	
	public TrapPowerUp()
	{
		raceManager = (RaceManager)Object.FindObjectOfType(typeof(RaceManager));
		
		trapObject = Resources.Load("PowerUps/Trap");
		
		Reset();
	}
	
	public PowerUpType Type 
	{
		get { return PowerUpType.Trap; }
	}
	
	public bool Used
	{
		get { return used; }
	}
	
	public void Reset()
	{
		used = false;
	}
	
	public bool TriggerPowerUp(LogicPlayer player)
	{
		// I can't use the power-up as I've already used it.
		if (used)
		{
			return true;
		}
		
		return ForceTriggerPowerUp(player, player.transform.position, null);
	}

	public bool ForceTriggerPowerUp(LogicPlayer player, Vector3 position, LogicPlayer target)
	{
		// Determine position and ground normal.
		Vector3 localPos = position + new Vector3(0.0f, 0.1f, 0.0f);

		Vector3 groundNormal = new Vector3(0, 1, 0);
		bool foundGround = BasePowerUpObject.FindGroundPos(ref localPos, ref groundNormal);
		if (!foundGround)
		{
			Debug.LogWarning("Trying to place power-up but couldn't find a suitable point for it!");
		}
		
		Vector3 newRight = Vector3.Cross(player.transform.forward, groundNormal);
		Vector3 newForward = Vector3.Cross(groundNormal, newRight).normalized;
		
		Quaternion localRot = Quaternion.LookRotation(newForward, groundNormal);        
        
		// Add the power-up object that will be left on the track.
		GameObject go = Object.Instantiate(trapObject, localPos, localRot) as GameObject;
        
		SpringTrap trapComp = go.GetComponent<SpringTrap>();
        
		DebugUtils.Assert(trapComp != null, "Error! The trap archetype doesn't have a SpringTrap component!");
        
		trapComp.Owner = player.GetComponent<Car>();
        
		// If we are the local player, tell the camera to focus on this object.
		if (player.IsLocalPlayer && raceManager != null)
		{
			raceManager.FocusPowerUp(trapComp);
		}

		used = true;
   
		return true;
	}
	
	public void Update()
	{
	}   
}
