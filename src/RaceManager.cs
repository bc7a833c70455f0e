using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs a race: spawns one car per player of the game setup on the start grid, keeps the players in
/// race order and, when the local player has done all the laps, fills the results and goes back to
/// the menu.
/// </summary>
public class RaceManager : MonoBehaviour
{
	public const string MenuLevelName = "Menu";
	public const string VehiclesPath = "Vehicles/";

	private List<LogicPlayer> players = new List<LogicPlayer>();
	private List<LogicPlayer> playersSortedByPos = new List<LogicPlayer>();
	private CameraManager cameraManager;
	private bool raceFinished;

	public int NumPlayers
	{
		get { return players.Count; }
	}

	/// <summary>
	/// Leader first, by RaceProgress.
	/// </summary>
	public List<LogicPlayer> PlayersSortedByPos
	{
		get { return playersSortedByPos; }
	}

	void Awake()
	{
		cameraManager = FindObjectOfType(typeof(CameraManager)) as CameraManager;
		StartGrid startGrid = FindObjectOfType(typeof(StartGrid)) as StartGrid;
		GameSetupInfo setupInfo = GameSetupInfo.Instance;
		for (int i = 0; i < setupInfo.Players.Count; i++)
		{
			PlayerSetupInfo playerInfo = setupInfo.Players[i];
			Object prefab = Resources.Load(VehiclesPath + playerInfo.VehicleInfo.VehiclePrefab);
			GameObject carObj = Instantiate(prefab, startGrid.GetPlayerPosition(i), startGrid.transform.rotation) as GameObject;
			foreach (Renderer carRenderer in carObj.GetComponentsInChildren<Renderer>(true))
			{
				carRenderer.material.color = playerInfo.VehicleInfo.VehicleColor;
			}
			LogicPlayer player = carObj.GetComponent<LogicPlayer>();
			player.Setup(i, playerInfo);
			players.Add(player);
		}
		playersSortedByPos.AddRange(players);
	}

	/// <summary>
	/// After every player has moved this frame.
	/// </summary>
	void LateUpdate()
	{
		// A stable sort, so players level on progress keep their order.
		List<LogicPlayer> sorted = new List<LogicPlayer>(players);
		for (int i = 1; i < sorted.Count; i++)
		{
			LogicPlayer player = sorted[i];
			int j = i - 1;
			for (; j >= 0 && Ahead(player, sorted[j]); j--)
			{
				sorted[j + 1] = sorted[j];
			}
			sorted[j + 1] = player;
		}
		playersSortedByPos = sorted;

		LogicPlayer localPlayer = GetLocalPlayer();
		if (!raceFinished && localPlayer != null && localPlayer.FinishedRace)
		{
			raceFinished = true;
			FillResults();
			GoBackToMenu(RaceFinishReason.Finished);
		}
	}

	/// <summary>
	/// Whoever finished first is ahead; otherwise the one further along the track.
	/// </summary>
	static bool Ahead(LogicPlayer a, LogicPlayer b)
	{
		if (a.FinishedRace || b.FinishedRace)
		{
			return a.FinishedRace && (!b.FinishedRace || a.RaceTime < b.RaceTime);
		}
		return a.RaceProgress > b.RaceProgress;
	}

	public LogicPlayer GetLogicPlayer(int index)
	{
		return players[index];
	}

	/// <summary>
	/// The first player driven by local input; null when there is none.
	/// </summary>
	public LogicPlayer GetLocalPlayer()
	{
		foreach (LogicPlayer player in players)
		{
			if (player.IsLocalPlayer)
			{
				return player;
			}
		}
		return null;
	}

	/// <summary>
	/// The local player's camera looks at the object it has just dropped.
	/// </summary>
	public void FocusPowerUp(BasePowerUpObject powerUpObject)
	{
		if (powerUpObject != null && cameraManager != null)
		{
			cameraManager.Focus(powerUpObject.transform);
		}
	}

	/// <summary>
	/// The local player's results: time, score (one point per rival beaten) and the stats of its car;
	/// every player's finishing position, by player index.
	/// </summary>
	void FillResults()
	{
		GameSetupInfo setupInfo = GameSetupInfo.Instance;
		RaceResultsInfo results = setupInfo.Results;
		results.Reset(setupInfo);
		for (int i = 0; i < players.Count; i++)
		{
			results.FinishingPositions[i] = playersSortedByPos.IndexOf(players[i]);
		}

		LogicPlayer localPlayer = GetLocalPlayer();
		results.PlayerTime = localPlayer.RaceTime;
		results.PlayerScore = players.Count - 1 - playersSortedByPos.IndexOf(localPlayer);
		results.RaceStats.distanceRaced = localPlayer.DistanceRaced;
		results.RaceStats.distanceDrifted = localPlayer.DistanceDrifted;
		results.RaceStats.longestDrift = localPlayer.LongestDrift;
		results.RaceStats.fastestLap = localPlayer.FastestLap;
	}

	public void GoBackToMenu(RaceFinishReason reason)
	{
		GameSetupInfo setupInfo = GameSetupInfo.Instance;
		setupInfo.Results.FinishReason = reason;
		setupInfo.User.UpdateInfoAfterRace();
		Application.LoadLevel(MenuLevelName);
	}
}
