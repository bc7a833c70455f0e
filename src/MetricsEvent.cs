using UnityEngine;

/// <summary>
/// Something a player did or suffered with a power-up, stamped with the game time it happened at.
/// </summary>
public abstract class MetricsEvent
{
	private float time;
	private LogicPlayer player;
	private PowerUpType powerUpType;
	
	protected MetricsEvent(LogicPlayer player, PowerUpType powerUpType)
	{
		time = Time.time;
		this.player = player;
		this.powerUpType = powerUpType;
	}
	
	public LogicPlayer Player
	{
		get { return player; }
	}
	
	public PowerUpType PowerUp
	{
		get { return powerUpType; }
	}
	
	public override string ToString()
	{
		return string.Format("{0:F2} {1} {2} {3}", time, GetType().Name, player.Name, powerUpType);
	}
}
