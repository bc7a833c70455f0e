using UnityEngine;

/// <summary>
/// Power-up kinds; the values index PowerUpManager's power-up list, Invalid means none held.
/// </summary>
public enum PowerUpType
{
	Invalid = -1,
	BoostFill = 0,
	OilSpill = 1,
	GlueSpill = 2,
	Mine = 3,
	Trap = 4,
	Missile = 5,
	Ball8 = 6
}
