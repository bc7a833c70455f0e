// Stand-in for the Steam wrapper's SteamAPI: the signed-in local user, stats and achievements, held in memory.
using System;
using System.Collections.Generic;

public delegate void SteamAPIEventDelegate(SteamAPI api);

public class SteamAPI
{
	Dictionary<string, object> stats = new Dictionary<string, object>();
	HashSet<string> achievements = new HashSet<string>();
	internal Dictionary<ulong, string> personaNames = new Dictionary<ulong, string>();

	public SteamAPI()
	{
		Initialized = true;
		UserName = Environment.UserName;
		SteamId = 76561197960265729UL;
		personaNames[SteamId] = UserName;
		Networking = new SteamNetworking(this);
		CloudStorage = new SteamCloudStorage();
		Leaderboards = new SteamLeaderboards(this);
		StoredStats = new Dictionary<string, object>();
		UGC = new SteamUGC();
	}

	public bool Initialized { get; private set; }
	public string UserName { get; private set; }
	public ulong SteamId { get; private set; }
	public SteamNetworking Networking { get; private set; }
	public SteamCloudStorage CloudStorage { get; private set; }
	public SteamLeaderboards Leaderboards { get; private set; }
	public SteamUGC UGC { get; private set; }

	/// <summary>
	/// Stats are held in memory, so they count as received at once and StatsReceivedEvent is never raised.
	/// </summary>
	public bool StatsReceived
	{
		get { return true; }
	}

	public event SteamAPIEventDelegate StatsReceivedEvent
	{
		add { }
		remove { }
	}

	/// <summary>
	/// The stats as last stored by StoreStats (an int or a float by name).
	/// </summary>
	public Dictionary<string, object> StoredStats { get; private set; }

	public int GetStatInt(string name)
	{
		object value;
		return stats.TryGetValue(name, out value) && value is int ? (int)value : 0;
	}

	public float GetStatFloat(string name)
	{
		object value;
		return stats.TryGetValue(name, out value) && value is float ? (float)value : 0.0f;
	}

	public bool SetStatInt(string name, int value)
	{
		stats[name] = value;
		return true;
	}

	public bool SetStatFloat(string name, float value)
	{
		stats[name] = value;
		return true;
	}

	public bool StoreStats()
	{
		StoredStats = new Dictionary<string, object>(stats);
		return true;
	}

	/// <summary>
	/// Unlocks an achievement; false when it was already unlocked.
	/// </summary>
	public bool SetAchievement(string name)
	{
		return achievements.Add(name);
	}

	public bool GetAchievement(string name)
	{
		return achievements.Contains(name);
	}

	/// <summary>
	/// The name of a user met in a lobby (or the local user), empty when unknown.
	/// </summary>
	public string GetFriendPersonaName(ulong steamId)
	{
		string name;
		return personaNames.TryGetValue(steamId, out name) ? name : string.Empty;
	}
}
