using UnityEngine;

/// <summary>
/// One-shot power-up that drops an oil spill aligned to the ground under the given position.
/// </summary>
public class OilSpillPowerUp : IPowerUp 
{
	public const float DistanceBehindToDropOil = 7.0f;
	
	private bool		used;
	private Object 		oilSpillObject;
	private RaceManager raceManager;
	
	public OilSpillPowerUp()
	{
		raceManager = (RaceManager)Object.FindObjectOfType(typeof(RaceManager));
		
		CreateOilSpillObject();	
		
		Reset();
	}
	
	public PowerUpType Type 
	{
		get { return PowerUpType.OilSpill; }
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
			// True even if already used, so the manager stops trying to trigger.
			return true;
		}
		
		return ForceTriggerPowerUp(player, player.transform.position, null);
	}

	public bool ForceTriggerPowerUp(LogicPlayer player, Vector3 position, LogicPlayer target)
	{
		// Determine position and ground normal.
		Vector3 localPos = position + new Vector3(0.0f, 0.1f, 0.0f);

		Vector3 groundNormal = new Vector3(0, 1, 0);
		// If no ground is found the spill is placed at the unadjusted point with an up normal.
		bool foundGround = BasePowerUpObject.FindGroundPos(ref localPos, ref groundNormal);
		if (!foundGround)
		{
			Debug.LogWarning("Trying to place power-up but couldn't find a suitable point for it!");
		}
		
		// Projects the car's heading onto the ground plane so the spill lies flat on slopes.
		Vector3 newRight = Vector3.Cross(player.transform.forward, groundNormal);
		Vector3 newForward = Vector3.Cross(groundNormal, newRight).normalized;
		
		Quaternion localRot = Quaternion.LookRotation(newForward, groundNormal);        
        
		// Add the power-up object that will be left on the track.
		GameObject go = Object.Instantiate(oilSpillObject, localPos, localRot) as GameObject;

        OilSpill spillComp = go.GetComponent<OilSpill>();
        
        if (spillComp != null)
        {
			// The owner lets the spill ignore the car that dropped it.
			spillComp.Owner = player.GetComponent<Car>();
		}
		
		// If we are the local player, tell the camera to focus on this object.
		if (player.IsLocalPlayer && raceManager != null)
		{
			// spillComp may be null here if the prefab lacks an OilSpill component.
			raceManager.FocusPowerUp(spillComp);
		}
		
        // Setting used tells the manager to record the use and clear this power-up.
        used = true;
   
		return true;
	}
	
	private void CreateOilSpillObject()
	{
        oilSpillObject = Resources.Load("PowerUps/OilSpill");

	}
	
    public void Update()
    {
		
    }   
}
