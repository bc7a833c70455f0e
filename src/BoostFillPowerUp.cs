/*
 * Single-use power-up that adds one unit to the player's Car boost bar, skipping a bar already at
 * 1.0 or more unless forced.
 */
using UnityEngine;

public class BoostFillPowerUp : IPowerUp
{
    public const float BoostJuiceIncrement = 1.0f;

    private bool used;

    public BoostFillPowerUp()
    {
        Reset();
    }

	public virtual PowerUpType Type
	{
		get
		{
			return PowerUpType.BoostFill;
		}
	}

	public virtual bool Used
	{
		get
		{
			return used;
		}
	}

	public virtual void Reset()
	{
		used = false;
	}

    public virtual bool TriggerPowerUp(LogicPlayer player)
    {
		if (used)
			return true;

		Car car = player.GetComponent<Car>();

		// A full bar leaves the power-up unspent, yet still reports true.
		if (car.BoostBar >= 1.0f)
			return true;

        car.BoostBar += BoostJuiceIncrement;

        used = true;

        return true;
    }

    public virtual bool ForceTriggerPowerUp(LogicPlayer player, Vector3 position, LogicPlayer target)
    {
        // Skips both the used and full-bar checks, so the bar can pass 1.0.
        Car car = player.GetComponent<Car>();

        car.BoostBar += BoostJuiceIncrement;

        used = true;

        return true;
    }

    public virtual void Update()
    {
    }
}
