using UnityEngine;

/// <summary>
/// One-shot power-up that drops a glue spill prefab at a given position, aligned to the ground, and
/// owned by the dropping car.
/// </summary>
public class GlueSpillPowerUp : IPowerUp 
{
	public const float DistanceBehindToDropSpill = 7.0f;
	
	private bool		used;
	private Object 		glueSpillObject;
	private RaceManager raceManager;
	
	public GlueSpillPowerUp()
	{
		raceManager = (RaceManager)Object.FindObjectOfType(typeof(RaceManager));
		
		CreateGlueSpillObject();	
		
		Reset();
	}
	
	public PowerUpType Type 
	{
		get { return PowerUpType.GlueSpill; }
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
			// Returning true even when already used lets the manager stop retrying the trigger.
			return true;
		}
		
		return ForceTriggerPowerUp(player, player.transform.position, null);
	}

	public bool ForceTriggerPowerUp(LogicPlayer player, Vector3 position, LogicPlayer target)
	{
		// Determine position and ground normal.
		Vector3 localPos = position + new Vector3(0.0f, 0.1f, 0.0f);
		Vector3 groundNormal = new Vector3(0, 1, 0);
		// The point is lifted 0.1 above the car before probing, so the ground search starts just
		// above the surface.
		bool foundGround = BasePowerUpObject.FindGroundPos(ref localPos, ref groundNormal);

		// If no ground is found the spill is still placed, at the unadjusted point with an up
		// normal.
		if (!foundGround)
		{
			Debug.LogWarning("Trying to place power-up but couldn't find a suitable point for it!");
		}
		
		// Rebuilds forward on the ground plane so the spill lies flat on slopes while keeping the
		// car's heading.
		Vector3 newRight = Vector3.Cross(player.transform.forward, groundNormal);
		Vector3 newForward = Vector3.Cross(groundNormal, newRight).normalized;
		
		Quaternion localRot = Quaternion.LookRotation(newForward, groundNormal);        
        
		// Add the power-up object that will be left on the track.
		GameObject go = Object.Instantiate(glueSpillObject, localPos, localRot) as GameObject;

        GlueSpill glueSpillComp = go.GetComponent<GlueSpill>();
        if (glueSpillComp != null)
        {
			// Setting the owner lets the spill ignore the car that dropped it.
			glueSpillComp.Owner = player.GetComponent<Car>();
		}
		
		// If we are the local player, tell the camera to focus on this object.
		if (player.IsLocalPlayer && raceManager != null)
		{
			// glueSpillComp may be null here if the prefab lacks a GlueSpill component.
			raceManager.FocusPowerUp(glueSpillComp);
		}
		
        // Marked used only after spawning, so Used tells the manager to clear this power-up.
        used = true;
   
		return true;
	}
	
	private void CreateGlueSpillObject()
	{
        glueSpillObject = Resources.Load("PowerUps/GlueSpill");

	}
	
	
    public void Update()
    {
		
    }   
}
