using UnityEngine;

/// <summary>
/// Magic 8-ball: triggering it turns it into one of the other power-ups, chosen at random, which its
/// owner then holds and uses as usual.
/// </summary>
public class Ball8PowerUp : IPowerUp 
{
	private bool		used;
	private LogicPlayer	owner;
	
	public Ball8PowerUp(LogicPlayer owner)
	{
		this.owner = owner;
		
		Reset();
	}
	
	public PowerUpType Type 
	{
		get { return PowerUpType.Ball8; }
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
		return ForceTriggerPowerUp(player, player.transform.position, null);
	}

	public bool ForceTriggerPowerUp(LogicPlayer player, Vector3 position, LogicPlayer target)
	{
		// The new power-up replaces this one as the held power-up; it is unused, so the manager keeps it.
		PowerUpType newType = (PowerUpType)Random.Range(0, (int)PowerUpType.Ball8);
		owner.PowerUpMgr.ForceAcquirePowerUp(newType);
		
		used = true;
		
		return true;
	}
	
	public void Update()
	{
	}   
}
