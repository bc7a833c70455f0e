using UnityEngine;

/// <summary>
/// Unit conversions shared by the race code.
/// </summary>
public static class Utils
{
	public static float KmhToMs(float kmh)
	{
		return kmh / 3.6f;
	}
}
