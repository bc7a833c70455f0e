using UnityEngine;

/// <summary>
/// A power-up object hit a player.
/// </summary>
public class PowerUpEffectMetrics : MetricsEvent
{
	public PowerUpEffectMetrics(LogicPlayer player, PowerUpType type) : base(player, type)
	{
	}
}
