/// <summary>
/// Unlocks when any game finishes whose game type is Tutorial, whatever the result; does nothing
/// further once already unlocked.
/// </summary>
public class TutorialAchievement : BaseAchievement
{
	public TutorialAchievement(AchievementsManager manager) : base(manager)
	{
	}

	public override AchievementType Type
	{
		get
		{
			return AchievementType.Tutorial;
		}
	}

	public override void OnGameFinished(RaceManager raceManager, GameSetupInfo setupInfo)
	{
		if (this.Unlocked)
		{
			return;
		}
		if (setupInfo.GameType == GameType.Tutorial)
		{
			this.Unlock();
		}
	}
}
