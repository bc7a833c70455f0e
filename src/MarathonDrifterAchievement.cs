/// <summary>
/// On returning to the menu after a race, unlocks when the user's lifetime distanceDrifted stat
/// reaches 42195 or more; it does nothing once already unlocked.
/// </summary>
public class MarathonDrifterAchievement : BaseAchievement
{
	public MarathonDrifterAchievement(AchievementsManager manager) : base(manager)
	{
	}

	public override AchievementType Type
	{
		get
		{
			return AchievementType.MarathonDrifter;
		}
	}

	public override void OnBackToMenuAfterRace(GameSetupInfo setupInfo)
	{
		if (this.Unlocked)
		{
			return;
		}
		UserStats stats = setupInfo.User.Stats;
		if (stats.distanceDrifted >= 42195f)
		{
			this.Unlock();
		}
	}
}
