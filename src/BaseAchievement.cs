using UnityEngine;

/// <summary>
/// An achievement: checks its rule on the hooks of AchievementsManager and, once the rule holds,
/// unlocks itself in Steam.
/// </summary>
public abstract class BaseAchievement
{
	protected BaseAchievement(AchievementsManager manager)
	{
	}

	public abstract AchievementType Type
	{
		get;
	}

	/// <summary>
	/// Read from Steam when it is on, so an achievement unlocked in an earlier session stays
	/// unlocked.
	/// </summary>
	public bool Unlocked
	{
		get
		{
			if (SteamSDK.Instance != null)
			{
				return SteamSDK.Instance.API.GetAchievement(Type.ToString());
			}
			return unlocked;
		}
	}

	public void Unlock()
	{
		unlocked = true;
		if (SteamSDK.Instance != null)
		{
			SteamSDK.Instance.API.SetAchievement(Type.ToString());
			SteamSDK.Instance.API.StoreStats();
		}
	}

	public virtual void OnGameFinished(RaceManager raceManager, GameSetupInfo setupInfo)
	{
	}

	public virtual void OnBackToMenuAfterRace(GameSetupInfo setupInfo)
	{
	}

	public virtual void OnUpgradePurchased(GameSetupInfo setupInfo)
	{
	}

	private bool unlocked;
}
