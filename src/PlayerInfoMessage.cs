using UnityEngine;

/// <summary>
/// One racer of an online race: its Steam user, name and car (indexes into the vehicles table and
/// the car's paintjobs).
/// </summary>
public class PlayerInfoMessage
{
    public ulong userId;
    public string name = string.Empty;
    public int vehicleIndex;
    public int paintjobIndex;
    public Color color = Color.white;
}
