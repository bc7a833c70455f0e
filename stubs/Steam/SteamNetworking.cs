// Stand-in for the Steam wrapper's networking part: lobbies held in memory by this process.
using System.Collections.Generic;

public class SteamNetworking
{
	class Lobby
	{
		public int maxMembers;
		public ulong owner;
		public List<ulong> members = new List<ulong>();
		public Dictionary<string, string> data = new Dictionary<string, string>();
		public Dictionary<ulong, Dictionary<string, string>> memberData = new Dictionary<ulong, Dictionary<string, string>>();
	}

	SteamAPI api;
	Dictionary<ulong, Lobby> lobbies = new Dictionary<ulong, Lobby>();
	ulong nextLobbyId = 109775240917041153UL;

	public SteamNetworking(SteamAPI api)
	{
		this.api = api;
	}

	/// <summary>
	/// Creates a lobby that the local user joins and owns.
	/// </summary>
	public ulong CreateLobby(int maxMembers)
	{
		ulong lobbyId = nextLobbyId++;
		lobbies[lobbyId] = new Lobby { maxMembers = maxMembers, owner = api.SteamId };
		lobbies[lobbyId].members.Add(api.SteamId);
		return lobbyId;
	}

	/// <summary>
	/// The lobbies that still have room.
	/// </summary>
	public List<ulong> RequestLobbyList()
	{
		List<ulong> list = new List<ulong>();
		foreach ( KeyValuePair<ulong, Lobby> pair in lobbies )
		{
			if ( pair.Value.members.Count < pair.Value.maxMembers )
			{
				list.Add(pair.Key);
			}
		}
		return list;
	}

	public bool JoinLobby(ulong lobbyId)
	{
		return AddLobbyMember(lobbyId, api.SteamId, api.UserName);
	}

	/// <summary>
	/// The local user leaves; the next member becomes the owner, and an empty lobby is gone.
	/// </summary>
	public void LeaveLobby(ulong lobbyId)
	{
		Lobby lobby;
		if ( !lobbies.TryGetValue(lobbyId, out lobby) || !lobby.members.Remove(api.SteamId) )
		{
			return;
		}
		lobby.memberData.Remove(api.SteamId);
		if ( lobby.members.Count == 0 )
		{
			lobbies.Remove(lobbyId);
		}
		else if ( lobby.owner == api.SteamId )
		{
			lobby.owner = lobby.members[0];
		}
	}

	public ulong GetLobbyOwner(ulong lobbyId)
	{
		Lobby lobby;
		return lobbies.TryGetValue(lobbyId, out lobby) ? lobby.owner : 0;
	}

	public int GetNumLobbyMembers(ulong lobbyId)
	{
		Lobby lobby;
		return lobbies.TryGetValue(lobbyId, out lobby) ? lobby.members.Count : 0;
	}

	public ulong GetLobbyMemberByIndex(ulong lobbyId, int index)
	{
		Lobby lobby;
		if ( !lobbies.TryGetValue(lobbyId, out lobby) || index < 0 || index >= lobby.members.Count )
		{
			return 0;
		}
		return lobby.members[index];
	}

	public string GetLobbyData(ulong lobbyId, string key)
	{
		Lobby lobby;
		string value;
		return lobbies.TryGetValue(lobbyId, out lobby) && lobby.data.TryGetValue(key, out value) ? value : string.Empty;
	}

	/// <summary>
	/// Only the owner sets the lobby's data.
	/// </summary>
	public bool SetLobbyData(ulong lobbyId, string key, string value)
	{
		Lobby lobby;
		if ( !lobbies.TryGetValue(lobbyId, out lobby) || lobby.owner != api.SteamId )
		{
			return false;
		}
		lobby.data[key] = value;
		return true;
	}

	public string GetLobbyMemberData(ulong lobbyId, ulong userId, string key)
	{
		Lobby lobby;
		Dictionary<string, string> data;
		string value;
		if ( lobbies.TryGetValue(lobbyId, out lobby) && lobby.memberData.TryGetValue(userId, out data) && data.TryGetValue(key, out value) )
		{
			return value;
		}
		return string.Empty;
	}

	public void SetLobbyMemberDataForLocalUser(ulong lobbyId, string key, string value)
	{
		SetLobbyMemberData(lobbyId, api.SteamId, key, value);
	}

	/// <summary>
	/// Stand-in only: puts a member (a remote one, for a host or a test) in a lobby that has room.
	/// </summary>
	public bool AddLobbyMember(ulong lobbyId, ulong userId, string name)
	{
		Lobby lobby;
		if ( !lobbies.TryGetValue(lobbyId, out lobby) )
		{
			return false;
		}
		if ( !lobby.members.Contains(userId) )
		{
			if ( lobby.members.Count >= lobby.maxMembers )
			{
				return false;
			}
			lobby.members.Add(userId);
		}
		api.personaNames[userId] = name;
		return true;
	}

	/// <summary>
	/// Stand-in only: sets a member's data (the local user may only set its own, through SetLobbyMemberDataForLocalUser).
	/// </summary>
	public void SetLobbyMemberData(ulong lobbyId, ulong userId, string key, string value)
	{
		Lobby lobby;
		if ( !lobbies.TryGetValue(lobbyId, out lobby) || !lobby.members.Contains(userId) )
		{
			return;
		}
		if ( !lobby.memberData.ContainsKey(userId) )
		{
			lobby.memberData[userId] = new Dictionary<string, string>();
		}
		lobby.memberData[userId][key] = value;
	}
}
