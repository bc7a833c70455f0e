using UnityEngine;

/// <summary>
/// What the online manager is doing for the local player.
/// </summary>
public enum OnlineState
{
	Idle,
	SearchingForLobbies,
	CreatingLobby,
	JoiningLobby,
	InLobby,
	InRace
}
