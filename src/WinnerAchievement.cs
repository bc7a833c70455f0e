/// <summary>
/// Unlocks when a game ends with reason Finished and the first finishing-position entry is 0, but
/// only in the QuickRace or Career game types.
/// </summary>
public class WinnerAchievement : BaseAchievement
{
	public WinnerAchievement(AchievementsManager manager) : base(manager)
	{
	}

	public override AchievementType Type
	{
		get
		{
			return AchievementType.Winner;
		}
	}

	public override void OnGameFinished(RaceManager raceManager, GameSetupInfo setupInfo)
	{
		if (this.Unlocked)
		{
			return;
		}
		if (setupInfo.Results.FinishReason == RaceFinishReason.Finished && setupInfo.Results.FinishingPositions[0] == 0 && (setupInfo.GameType == GameType.QuickRace || setupInfo.GameType == GameType.Career))
		{
			this.Unlock();
		}
	}
}
