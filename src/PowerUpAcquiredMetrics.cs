using UnityEngine;

/// <summary>
/// A player picked up a power-up.
/// </summary>
public class PowerUpAcquiredMetrics : MetricsEvent
{
	public PowerUpAcquiredMetrics(LogicPlayer player, PowerUpType type) : base(player, type)
	{
	}
}
