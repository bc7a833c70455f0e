using UnityEngine;

/// <summary>
/// A player used the power-up it held.
/// </summary>
public class PowerUpUsedMetrics : MetricsEvent
{
	public PowerUpUsedMetrics(LogicPlayer player, PowerUpType type) : base(player, type)
	{
	}
}
