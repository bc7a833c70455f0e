/// <summary>
/// On returning to the menu after a race, unlocks when the user's stored longest drift reaches 500
/// or more; skipped once unlocked.
/// </summary>
public class LongDriftAchievement : BaseAchievement
{
	public LongDriftAchievement(AchievementsManager manager) : base(manager)
	{
	}

	public override AchievementType Type
	{
		get
		{
			return AchievementType.LongDrift;
		}
	}

	public override void OnBackToMenuAfterRace(GameSetupInfo setupInfo)
	{
		if (this.Unlocked)
		{
			return;
		}
		UserStats stats = setupInfo.User.Stats;
		if (stats.longestDrift >= 500f)
		{
			this.Unlock();
		}
	}
}
