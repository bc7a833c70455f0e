using UnityEngine;

/// <summary>
/// A power-up a player can hold; PowerUpManager keeps one reusable instance of each type.
/// </summary>
public interface IPowerUp
{
	PowerUpType Type { get; }
	bool Used { get; }
	
	void Reset();
	bool TriggerPowerUp(LogicPlayer player);
	bool ForceTriggerPowerUp(LogicPlayer player, Vector3 position, LogicPlayer target);
	void Update();
}
