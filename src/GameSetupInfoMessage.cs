using UnityEngine;

/// <summary>
/// The race an online host starts: the track and every racer.
/// </summary>
public class GameSetupInfoMessage
{
    public string trackName = string.Empty;
    public PlayerInfoMessage[] players = new PlayerInfoMessage[0];
}
