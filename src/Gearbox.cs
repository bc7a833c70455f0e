using UnityEngine;

public delegate void GearboxEventDelegate(Gearbox gearbox);

/// <summary>
/// Automatic gearbox: gears count from 1 (gearRatios[0] is first gear) and it shifts by itself when
/// the engine leaves the band between shiftDownRPM and shiftUpRPM.
/// </summary>
[System.Serializable]
public class Gearbox
{
	public int currentGear = 1;
	public float[] gearRatios = { 3.2f, 2.1f, 1.5f, 1.15f, 0.92f };
	public float differentialRatio = 3.4f;
	public float shiftUpRPM = 6000.0f;
	public float shiftDownRPM = 3000.0f;

	public event GearboxEventDelegate GearShiftedUp;
	public event GearboxEventDelegate GearShiftedDown;

	/// <summary>
	/// Ratio between engine and wheel revolutions: the current gear's times the differential's.
	/// </summary>
	public float TotalRatio
	{
		get { return gearRatios[currentGear - 1] * differentialRatio; }
	}

	public void UpdateGear(float rpm)
	{
		if (rpm > shiftUpRPM && currentGear < gearRatios.Length)
		{
			currentGear++;
			if (GearShiftedUp != null)
			{
				GearShiftedUp(this);
			}
		}
		else if (rpm < shiftDownRPM && currentGear > 1)
		{
			currentGear--;
			if (GearShiftedDown != null)
			{
				GearShiftedDown(this);
			}
		}
	}
}
