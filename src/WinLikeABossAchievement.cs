/// <summary>
/// When a game ends with reason Finished, the first finishing-position entry is 0 and the race type
/// is Race, unlocks if the local player's FinishedRaceBoostingAndDrifting flag is set; skipped once
/// unlocked.
/// </summary>
public class WinLikeABossAchievement : BaseAchievement
{
	public WinLikeABossAchievement(AchievementsManager manager) : base(manager)
	{
	}

	public override AchievementType Type
	{
		get
		{
			return AchievementType.WinLikeABoss;
		}
	}

	public override void OnGameFinished(RaceManager raceManager, GameSetupInfo setupInfo)
	{
		if (this.Unlocked)
		{
			return;
		}
		if (setupInfo.Results.FinishReason == RaceFinishReason.Finished && setupInfo.Results.FinishingPositions[0] == 0 && setupInfo.RaceType == RaceType.Race && raceManager.GetLocalPlayer().FinishedRaceBoostingAndDrifting)
		{
			this.Unlock();
		}
	}
}
