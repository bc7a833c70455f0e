using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Missile power-up for one owner; while unused it targets the car directly ahead within range and
/// shows a crosshair on it for human players.
/// </summary>
public class MissilePowerUp : IPowerUp 
{
	public const float MissileInitialDistanceForward = 4.0f; 
	public const float MaxDistanceToShowCrosshair = 100.0f;
	public const float CrosshairDist = 3.0f;
	public const float CrosshairHeight = 1.25f;
	
	private bool				used;
	private LogicPlayer			owner;
	private Object 				missileObject;
	private GameObject			crosshairObject;
	private LogicPlayer			currentTarget;
	private RaceManager			raceMgr;
	private CameraManager		cameraMgr;
	
	public MissilePowerUp(LogicPlayer owner)
	{
		this.owner = owner;
		
		raceMgr = (RaceManager)Object.FindObjectOfType(typeof(RaceManager));
		cameraMgr = (CameraManager)Object.FindObjectOfType(typeof(CameraManager));
		
		CreateMissileObject();	
		
		Reset();
	}
	
	public PowerUpType Type 
	{
		get { return PowerUpType.Missile; }
	}
	
	public bool Used
	{
		  get { return used; }
	}
	
	public LogicPlayer CurrentTarget
	{
		get { return currentTarget; }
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
		
		// Fires at whatever target the last Update chose, which may be null.
		return ForceTriggerPowerUp(player, player.transform.position, currentTarget);
	}

	public bool ForceTriggerPowerUp(LogicPlayer player, Vector3 position, LogicPlayer target)
	{
		// Construct the missile in the correct position.
		Vector3 missileForward = player.transform.forward;
		// Spawned 4 units ahead and 2 units up so it doesn't start inside the firing car.
		Vector3 missilePos = player.transform.position + MissileInitialDistanceForward * missileForward +
			new Vector3(0, 2.0f, 0);
			
		GameObject go = Object.Instantiate(missileObject, missilePos, player.transform.rotation) as GameObject;
		
		Missile missileComp = go.GetComponent<Missile>();
		
        DebugUtils.Assert(missileComp != null, "Error! The missile archetype doesn't have a missile component!");
		
		missileComp.target = (target != null) ? target.GetComponent<Car>() : null;
		
        missileComp.Owner = player.GetComponent<Car>();
		
		used = true;
		
		// Remove crosshair as the missile is fired.
		crosshairObject.SetActive(false);
  
		return true;
	}
	
    public void Update()
    {
		// After firing no targeting is done; the crosshair was already hidden when fired.
		if (used || raceMgr == null)
		{
			return;
		}
        
        List<LogicPlayer> playersSorted = raceMgr.PlayersSortedByPos;

        // Search for our player index.
        int indexOwner = -1;
        for (int i = 0; i < playersSorted.Count; ++i)
        {
            if (playersSorted[i] == owner)
            {
                indexOwner = i;
                break;
            }
        }
		
		// Check for possible targets.
		currentTarget = null;
		// Index 0 is the leader, which has no car ahead; -1 means the owner isn't in the list.
		if (indexOwner > 0)
		{
			// Target the car ahead in the race.
			LogicPlayer target = playersSorted[indexOwner - 1];
			Vector3 posTarget = target.transform.position;
			Vector3 posOwner = owner.transform.position;
			
			// Only target the player as a target if it's close enough.
			if (Vector3.Distance(posTarget, posOwner) < MaxDistanceToShowCrosshair)
			{
				currentTarget = target;
			}
		}     
		
		// Move the crosshair to the correct spot facing towards the camera if
		// a valid target has been found and this is a human player.    
		if (currentTarget != null && !owner.IsAIPlayer)
		{
			crosshairObject.SetActive(true);
			PlaceCrosshair();
		}
		else 
		{
			crosshairObject.SetActive(false);
		}
    }
	
	private void CreateMissileObject()
	{
        missileObject = Resources.Load("PowerUps/Missile");
		
		// Load crosshair object as well.
		Object crosshairPrefab = Resources.Load("PowerUps/Crosshair");
		// The crosshair is created once per power-up object and reused, starting hidden.
		crosshairObject = Object.Instantiate(crosshairPrefab) as GameObject;
		crosshairObject.SetActive(false);
		
		AnimatedCrosshair anim = crosshairObject.GetComponent<AnimatedCrosshair>();
		anim.Player = owner;
	}
	
	private void PlaceCrosshair()
	{
		// Only do this if there's a valid target.
		if (currentTarget == null)
		{
			return;
		}
	
		// Get target and camera position.
		Vector3 targetPos = currentTarget.transform.position + new Vector3(0, CrosshairHeight, 0);
		// With no active camera the origin is used as the camera position.
		Vector3 camPos = (cameraMgr.ActiveCamera != null) ? 
			cameraMgr.ActiveCamera.transform.position : new Vector3(0, 0, 0);
			
		Vector3 camDirToTargetPos = camPos - targetPos;
		camDirToTargetPos.Normalize();
		
		// Pulled 3 units from the target toward the camera so the crosshair isn't hidden inside
		// the car.
		Vector3 crossPos = targetPos + CrosshairDist * camDirToTargetPos;
		
		// Place crosshair in the right position.
		crosshairObject.transform.position = crossPos;
		crosshairObject.transform.LookAt(camPos);
	}
}
