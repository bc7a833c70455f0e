using UnityEngine;

/// <summary>
/// Shows the fastest laps of a track from its Steam leaderboard.
/// </summary>
public class NGUITrackLeaderboardScreen : MonoBehaviour
{
    /// <summary>
    /// The Steam leaderboard of a track's fastest laps.
    /// </summary>
    public static string LeaderboardName(string trackName)
    {
        return "FastestLap_" + trackName.ToLower();
    }
}
