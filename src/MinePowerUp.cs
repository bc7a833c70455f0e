using UnityEngine;

public class MinePowerUp : IPowerUp 
{
	public const float DistanceBehindToDropMine = 5.0f;
	
	private bool		used;
	private Object 		mineObject;
	private RaceManager raceManager;
	
	public MinePowerUp()
	{
		raceManager = (RaceManager)Object.FindObjectOfType(typeof(RaceManager));
		
		CreateMineObject();	
		
		Reset();
	}
	
	public PowerUpType Type 
	{
		get { return PowerUpType.Mine; }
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
		GameObject go = Object.Instantiate(mineObject, localPos, localRot) as GameObject;
        
        Mine mineComp = go.GetComponent<Mine>();
        
        DebugUtils.Assert(mineComp != null, "Error! The mine archetype doesn't have a Mine component!");
        
        mineComp.Owner = player.GetComponent<Car>();
        
        // If we are the local player, tell the camera to focus on this 
        // object.
        if (player.IsLocalPlayer && raceManager != null)
        {
	        raceManager.FocusPowerUp(mineComp);
        }

        used = true;
   
		return true;
	}
	
	private void CreateMineObject()
	{
        mineObject = Resources.Load("PowerUps/Mine");
	}
	
    public void Update()
    {
    }   

}
