using UnityEngine;

/// <summary>
/// How hard a race is: Difficulty from 0 to 1, how far the AI may get ahead of (MaxOffsetUp) or
/// fall behind (MaxOffsetDown) its pace, and an offset for the target times.
/// </summary>
public class DifficultyConfig
{
    public float Difficulty { get; set; }
    public float MaxOffsetUp { get; set; }
    public float MaxOffsetDown { get; set; }
    public float TargetsOffset { get; set; }
}
