/*
 * A single shared instance is created on first use of Instance. Its private constructor fills the
 * list with one object per achievement type, and each event method passes its arguments on to
 * every achievement in the list. An achievement unlocks itself when its own rule holds.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds one of each achievement and hands them the game's events: a race finished, the return to
/// the menu after a race, an upgrade purchased.
/// </summary>
public class AchievementsManager
{
	public static AchievementsManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AchievementsManager();
			}
			return instance;
		}
	}

	private AchievementsManager()
	{
		// List order is the order in which the achievements receive each event; each one gets this
		// manager in its constructor.
		achievements.Add(new WinnerAchievement(this));
		achievements.Add(new WinLikeABossAchievement(this));
		achievements.Add(new SteadyDriverAchievement(this));
		achievements.Add(new LongDriftAchievement(this));
		achievements.Add(new MarathonDrifterAchievement(this));
		achievements.Add(new MillionaireAchievement(this));
		achievements.Add(new ObsesiveCollectorAchievement(this));
		achievements.Add(new TutorialAchievement(this));
	}

	public void GameFinished(RaceManager raceManager, GameSetupInfo setupInfo)
	{
		foreach (BaseAchievement achievement in achievements)
		{
			achievement.OnGameFinished(raceManager, setupInfo);
		}
	}

	public void BackToMenuAfterRace(GameSetupInfo setupInfo)
	{
		foreach (BaseAchievement achievement in achievements)
		{
			achievement.OnBackToMenuAfterRace(setupInfo);
		}
	}

	public void UpgradePurchased(GameSetupInfo setupInfo)
	{
		foreach (BaseAchievement achievement in achievements)
		{
			achievement.OnUpgradePurchased(setupInfo);
		}
	}

	private static AchievementsManager instance;

	private List<BaseAchievement> achievements = new List<BaseAchievement>();
}
