/// <summary>
/// One value per achievement; its name is the achievement's name in Steam.
/// </summary>
public enum AchievementType
{
	Winner,
	WinLikeABoss,
	SteadyDriver,
	LongDrift,
	MarathonDrifter,
	Millionaire,
	ObsesiveCollector,
	Tutorial,
}
