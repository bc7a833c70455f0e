/// <summary>
/// On returning to the menu after a race, unlocks when current main currency plus total money spent
/// reaches 500000, so spending money never lowers progress toward it.
/// </summary>
public class MillionaireAchievement : BaseAchievement
{
	public MillionaireAchievement(AchievementsManager manager) : base(manager)
	{
	}

	public override AchievementType Type
	{
		get
		{
			return AchievementType.Millionaire;
		}
	}

	public override void OnBackToMenuAfterRace(GameSetupInfo setupInfo)
	{
		if (this.Unlocked)
		{
			return;
		}
		UserInfo user = setupInfo.User;
		UserStats stats = user.Stats;
		if (user.CareerProgress.MainCurrency + stats.totalMoneySpent >= 500000)
		{
			this.Unlock();
		}
	}
}
