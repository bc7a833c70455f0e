using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs a race: spawns one car per player of the game setup on the start grid, keeps the players in
/// race order and, when the local player has done all the laps, fills the results and goes back to
/// the menu. A stats-gathering run instead times its car from standing to each of the result speeds,
/// once per combination of the variable values, and saves the results.
/// </summary>
public class RaceManager : MonoBehaviour
{
	public const string MenuLevelName = "Menu";
	public const string VehiclesPath = "Vehicles/";
	public const float StatsMaxRunTime = 60.0f;
	public static readonly float[] StatsSpeedsKmh = { 100.0f, 150.0f, 200.0f };

	public UILabel hudMessageLabel;
	public UISlider tutorialProgressBar;
	public InGameTutorialScreen tutorialScreen;

	private List<LogicPlayer> players = new List<LogicPlayer>();
	private List<LogicPlayer> playersSortedByPos = new List<LogicPlayer>();
	private CameraManager cameraManager;
	private StartGrid startGrid;
	private bool raceFinished;
	private StatsGatheringResults statsResults;
	private float[] statsTimes;
	private float statsTimer;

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
		startGrid = FindObjectOfType(typeof(StartGrid)) as StartGrid;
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
			player.Setup(playerInfo);
			if (!player.IsLocalPlayer)
			{
				carObj.GetComponent<CarSoundController>().IsHuman = false;
			}
			players.Add(player);
		}
		playersSortedByPos.AddRange(players);

		if (setupInfo.RaceType == RaceType.StatsGathering)
		{
			statsResults = new StatsGatheringResults(setupInfo.StatsGatheringSetupInfo);
			StartStatsRun();
		}
	}

	/// <summary>
	/// A tutorial game starts the level's tutorial on its screen.
	/// </summary>
	void Start()
	{
		GameSetupInfo setupInfo = GameSetupInfo.Instance;
		if (setupInfo.GameType == GameType.Tutorial)
		{
			InGameTutorialManager tutorialManager = FindObjectOfType(typeof(InGameTutorialManager)) as InGameTutorialManager;
			tutorialManager.StartTutorial(tutorialScreen);
		}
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

		if (statsResults != null)
		{
			UpdateStatsGathering();
			return;
		}

		LogicPlayer localPlayer = GetLocalPlayer();
		if (!raceFinished && localPlayer != null && localPlayer.FinishedRace)
		{
			raceFinished = true;
			FillResults();
			AchievementsManager.Instance.GameFinished(this, GameSetupInfo.Instance);
			GoBackToMenu(RaceFinishReason.Finished);
		}
	}

	/// <summary>
	/// The stats car starts again from standing on the grid, with the values of the next combination.
	/// </summary>
	void StartStatsRun()
	{
		LogicPlayer player = players[0];
		player.transform.position = startGrid.GetPlayerPosition(0);
		player.transform.rotation = startGrid.transform.rotation;
		player.Reset();
		player.CarComponent.ResetCar();
		statsResults.ApplyVariableValues(player.CarComponent);
		statsTimes = new float[StatsSpeedsKmh.Length];
		statsTimer = 0.0f;
	}

	/// <summary>
	/// Notes when each result speed is reached (-1 for one not reached in StatsMaxRunTime), then stores
	/// the times and runs the next combination; after the last one the results are saved and the game
	/// goes back to the menu as the tutorial does, leaving the user's profile as it was.
	/// </summary>
	void UpdateStatsGathering()
	{
		statsTimer += Time.deltaTime;
		float speed = players[0].CarComponent.groundSpeed;
		bool done = true;
		for (int i = 0; i < statsTimes.Length; i++)
		{
			if (statsTimes[i] == 0.0f && speed >= Utils.KmhToMs(StatsSpeedsKmh[i]))
			{
				statsTimes[i] = statsTimer;
			}
			if (statsTimes[i] == 0.0f && statsTimer >= StatsMaxRunTime)
			{
				statsTimes[i] = -1.0f;
			}
			done = done && statsTimes[i] != 0.0f;
		}
		if (!done || raceFinished)
		{
			return;
		}

		statsResults.SetResultsForCurrentIndex(statsTimes);
		if (!statsResults.Finished)
		{
			StartStatsRun();
			return;
		}
		raceFinished = true;
		statsResults.SaveToFile();
		GoBackToMenu(RaceFinishReason.QuitThroughMenu);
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
		if (powerUpObject != null)
		{
			cameraManager.Focus(powerUpObject.transform);
		}
	}

	/// <summary>
	/// The local player's results: time, score (one point per rival beaten) and the stats of its car;
	/// every player's finishing position, the local player's first (where the results screen and the
	/// achievements read it), then the others' by player index.
	/// </summary>
	void FillResults()
	{
		GameSetupInfo setupInfo = GameSetupInfo.Instance;
		RaceResultsInfo results = setupInfo.Results;
		results.Reset(setupInfo);
		results.FinishReason = RaceFinishReason.Finished;
		LogicPlayer localPlayer = GetLocalPlayer();
		List<LogicPlayer> order = new List<LogicPlayer>(players);
		order.Remove(localPlayer);
		order.Insert(0, localPlayer);
		for (int i = 0; i < order.Count; i++)
		{
			results.FinishingPositions[i] = playersSortedByPos.IndexOf(order[i]);
		}

		results.PlayerTime = localPlayer.RaceTime;
		results.PlayerScore = players.Count - 1 - results.FinishingPositions[0];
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
		AchievementsManager.Instance.BackToMenuAfterRace(setupInfo);
		// A race left from the tutorial's last screen is paused; the menu runs at normal speed.
		Time.timeScale = 1.0f;
		Application.LoadLevel(MenuLevelName);
	}

	/// <summary>
	/// Shows the tutorial's screen and pauses the race behind it.
	/// </summary>
	public void ForceTutorialScreen()
	{
		tutorialScreen.gameObject.SetActive(true);
		Time.timeScale = 0.0f;
	}

	/// <summary>
	/// Hides the tutorial's screen and resumes the race.
	/// </summary>
	public void GoToGameFromTutorial()
	{
		tutorialScreen.gameObject.SetActive(false);
		Time.timeScale = 1.0f;
	}

	public void SetHUDMessageLabelText(string text)
	{
		hudMessageLabel.text = text;
	}

	/// <summary>
	/// 0..1 of the current lesson's goal.
	/// </summary>
	public void UpdateTutorialProgressHUD(float progress)
	{
		tutorialProgressBar.sliderValue = progress;
	}
}
