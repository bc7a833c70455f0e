/// <summary>
/// When a game finishes, unlocks if the race ended with reason Finished, the first
/// finishing-position entry is 0, the race type is Race outside the tutorial, and the race's
/// drifted distance was exactly zero.
/// </summary>
public class SteadyDriverAchievement : BaseAchievement
{
	public SteadyDriverAchievement(AchievementsManager manager) : base(manager)
	{
	}

	public override AchievementType Type
	{
		get
		{
			return AchievementType.SteadyDriver;
		}
	}

	public override void OnGameFinished(RaceManager raceManager, GameSetupInfo setupInfo)
	{
		if (this.Unlocked)
		{
			return;
		}
		if (setupInfo.Results.FinishReason == RaceFinishReason.Finished && setupInfo.Results.FinishingPositions[0] == 0 && setupInfo.RaceType == RaceType.Race && setupInfo.GameType != GameType.Tutorial && setupInfo.Results.RaceStats.distanceDrifted == 0f)
		{
			this.Unlock();
		}
	}
}
