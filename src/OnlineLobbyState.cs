using UnityEngine;

/// <summary>
/// The state of a lobby as the local player sees it.
/// </summary>
public enum OnlineLobbyState
{
	AcceptingNewPlayers,
	FinalCountdown,
	PlayerNotInRace
}
