using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A Steam lobby the local player is in: its track and its members with their cars, read through
/// Steam.
/// </summary>
public class OnlineLobby
{
    /// <summary>
    /// The lobby data key holding the track's scene name.
    /// </summary>
    public const string LobbyTrackKey = "track";

    private List<OnlinePlayerInfo> players = new List<OnlinePlayerInfo>();

    public OnlineLobby(ulong lobbyId)
    {
        LobbyId = lobbyId;
        PlayerSteamId = SteamSDK.Instance.API.SteamId;
        Refresh();
    }

    public ulong LobbyId { get; private set; }

    /// <summary>
    /// The local player's Steam ID.
    /// </summary>
    public ulong PlayerSteamId { get; private set; }

    public string Track { get; private set; }

    public List<OnlinePlayerInfo> Players
    {
        get { return players; }
    }

    /// <summary>
    /// Reads the track and the members again from Steam; a member still in the lobby keeps its
    /// info object.
    /// </summary>
    public void Refresh()
    {
        SteamAPI api = SteamSDK.Instance.API;
        SteamNetworking networking = api.Networking;
        Track = networking.GetLobbyData(LobbyId, LobbyTrackKey);

        List<OnlinePlayerInfo> members = new List<OnlinePlayerInfo>();
        int numMembers = networking.GetNumLobbyMembers(LobbyId);
        for (int i = 0; i < numMembers; ++i)
        {
            ulong steamId = networking.GetLobbyMemberByIndex(LobbyId, i);
            OnlinePlayerInfo player = players.Find(member => member.SteamId == steamId);
            if (player == null)
            {
                player = new OnlinePlayerInfo();
                player.SteamId = steamId;
            }
            player.Name = api.GetFriendPersonaName(steamId);
            player.LoadPlayerInfoFromLobby(this);
            members.Add(player);
        }
        players = members;
    }
}
