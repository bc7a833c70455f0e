using UnityEngine;

/// <summary>
/// What the local player did in the last race, added to the profile's stats afterwards.
/// </summary>
public class RaceStats
{
    public float distanceRaced;
    public float distanceDrifted;
    public float timeInAir;
    public float longestDrift;
    public float longestJump;
    /// <summary>
    /// Seconds; 0 when no lap was completed.
    /// </summary>
    public float fastestLap;

    public RaceStats(string playerVehicle, string levelName)
    {
        PlayerVehicle = playerVehicle;
        LevelName = levelName.ToLower();
    }

    public string PlayerVehicle { get; private set; }

    /// <summary>
    /// The level's name in lower case.
    /// </summary>
    public string LevelName { get; private set; }
}
