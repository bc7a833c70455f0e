using UnityEngine;

/// <summary>
/// Car engine: its revolutions follow the wheels through the gearbox, between min and max rpm, and
/// its torque (torqueMultiplier, in N m, times a curve peaking halfway between them) drives the car.
/// </summary>
[System.Serializable]
public class Engine
{
	public float rpm = 1000.0f;
	public float minEngineRPM = 1000.0f;
	public float maxEngineRPM = 7000.0f;
	public float torqueMultiplier = 320.0f;

	/// <summary>
	/// Torque at the current rpm: 70% of torqueMultiplier at min and max rpm, all of it halfway, none
	/// once the rev limiter is reached.
	/// </summary>
	public float Torque
	{
		get
		{
			if (rpm >= maxEngineRPM)
			{
				return 0.0f;
			}
			float x = (rpm - minEngineRPM) / (maxEngineRPM - minEngineRPM);
			return torqueMultiplier * (0.7f + 1.2f * x * (1.0f - x));
		}
	}

	public void UpdateRPM(float wheelRPM, float ratio)
	{
		rpm = Mathf.Clamp(wheelRPM * ratio, minEngineRPM, maxEngineRPM);
	}
}
