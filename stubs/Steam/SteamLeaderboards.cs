// Stand-in for the Steam wrapper's SteamLeaderboards: boards held in memory, found and uploaded to at once.
using System.Collections.Generic;

public class SteamLeaderboards
{
	/// <summary>
	/// A user's entry: the score (lower is better, as for times) and the extra value uploaded with it.
	/// </summary>
	public class Entry
	{
		public int score;
		public int extra;
	}

	SteamAPI api;
	Dictionary<string, Dictionary<ulong, Entry>> boards = new Dictionary<string, Dictionary<ulong, Entry>>();
	// The board found last, the one scores are uploaded to.
	string currentLeaderboard;

	public event SteamAPIEventDelegate LeaderboardFoundEvent;
	public event SteamAPIEventDelegate ErrorDownloadingLeaderboardEvent;

	public SteamLeaderboards(SteamAPI api)
	{
		this.api = api;
	}

	/// <summary>
	/// Finds the board, creating it when missing; a board needs a name.
	/// </summary>
	public void FindLeaderboard(string name)
	{
		if ( string.IsNullOrEmpty(name) )
		{
			Raise(ErrorDownloadingLeaderboardEvent);
			return;
		}
		if ( !boards.ContainsKey(name) )
		{
			boards[name] = new Dictionary<ulong, Entry>();
		}
		currentLeaderboard = name;
		Raise(LeaderboardFoundEvent);
	}

	/// <summary>
	/// Uploads the local user's score to the current board, keeping the user's best one.
	/// </summary>
	public void UploadLeaderboardScore(int score, int extra)
	{
		if ( currentLeaderboard == null )
		{
			Raise(ErrorDownloadingLeaderboardEvent);
			return;
		}
		Dictionary<ulong, Entry> board = boards[currentLeaderboard];
		Entry entry;
		if ( !board.TryGetValue(api.SteamId, out entry) || score < entry.score )
		{
			board[api.SteamId] = new Entry { score = score, extra = extra };
		}
	}

	/// <summary>
	/// The entries of a board by user, null when there is no such board.
	/// </summary>
	public Dictionary<ulong, Entry> GetScores(string name)
	{
		Dictionary<ulong, Entry> board;
		return boards.TryGetValue(name, out board) ? board : null;
	}

	void Raise(SteamAPIEventDelegate handler)
	{
		if ( handler != null )
		{
			handler(api);
		}
	}
}
