using System.Collections.Generic;
using UnityEngine;

public delegate void OnlineLobbyEventDelegate(OnlineLobby lobby);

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

    /// <summary>
    /// The lobby data key holding the owner's countdown in whole seconds, for the members who join later.
    /// </summary>
    public const string LobbyTimerKey = "timer";

    /// <summary>
    /// The countdown to the race, in seconds; its last seconds are the final countdown.
    /// </summary>
    public const float CountdownTime = 30.0f;
    public const float FinalCountdownTime = 5.0f;

    private List<OnlinePlayerInfo> players = new List<OnlinePlayerInfo>();
    private string playersInfo = string.Empty;
    private float timer = CountdownTime;

    public event OnlineLobbyEventDelegate LobbyUpdatedEvent;

    public OnlineLobby(ulong lobbyId)
    {
        LobbyId = lobbyId;
        PlayerSteamId = SteamSDK.Instance.API.SteamId;
        int ownerSeconds;
        if (int.TryParse(SteamSDK.Instance.API.Networking.GetLobbyData(LobbyId, LobbyTimerKey), out ownerSeconds))
        {
            timer = ownerSeconds;
        }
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

    public OnlineLobbyState State
    {
        get { return timer > FinalCountdownTime ? OnlineLobbyState.AcceptingNewPlayers : OnlineLobbyState.FinalCountdown; }
    }

    /// <summary>
    /// The seconds left before the race starts.
    /// </summary>
    public float Timer
    {
        get { return timer; }
    }

    public bool IsOwner
    {
        get { return SteamSDK.Instance.API.Networking.GetLobbyOwner(LobbyId) == PlayerSteamId; }
    }

    public int GetLocalPlayerIndex()
    {
        return players.FindIndex(player => player.SteamId == PlayerSteamId);
    }

    /// <summary>
    /// Sets the local player's car, paintjob and colour, and writes them to the lobby when they changed.
    /// </summary>
    public void UpdateLocalPlayerInfo(int vehicleIndex, int paintjobIndex, Color color)
    {
        OnlinePlayerInfo player = players[GetLocalPlayerIndex()];
        player.CarIndex = vehicleIndex;
        player.PaintjobIndex = paintjobIndex;
        player.CarColor = color;
        if (player.Dirty)
        {
            player.UpdateLocalPlayerInLobby(this);
        }
    }

    /// <summary>
    /// Runs the countdown (the owner publishes its whole seconds) and reads the lobby again.
    /// </summary>
    public void Update(float deltaTime)
    {
        timer = Mathf.Max(timer - deltaTime, 0.0f);
        SteamNetworking networking = SteamSDK.Instance.API.Networking;
        string seconds = Mathf.RoundToInt(timer).ToString();
        if (IsOwner && networking.GetLobbyData(LobbyId, LobbyTimerKey) != seconds)
        {
            networking.SetLobbyData(LobbyId, LobbyTimerKey, seconds);
        }
        Refresh();
    }

    /// <summary>
    /// Reads the track and the members again from Steam; a member still in the lobby keeps its
    /// info object. LobbyUpdatedEvent tells when the members or their cars changed.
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

        string info = string.Join(";", players.ConvertAll(player => player.SteamId + "," + player.Name + "," +
            player.CarIndex + "," + player.PaintjobIndex + "," + player.CarColor));
        if (info != playersInfo)
        {
            playersInfo = info;
            if (LobbyUpdatedEvent != null)
            {
                LobbyUpdatedEvent(this);
            }
        }
    }
}
