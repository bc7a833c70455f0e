/// <summary>
/// Tuning values shared by the race setup and the rewards.
/// </summary>
public static class GameConstants
{
    /// <summary>
    /// The share of a race's upgrades money each AI racer may spend, by its slot in the field.
    /// </summary>
    public static float[] UpgradesMoneyPerAIPlayerIndex = { 1.0f, 1.0f, 0.9f, 0.8f, 0.7f, 0.6f, 0.5f, 0.4f };

    /// <summary>
    /// The money for each finishing position (0 is the winner); positions past the end get the
    /// last value.
    /// </summary>
    public static int[] MoneyRewardPerPosition = { 2000, 1500, 1000, 750, 500, 300, 150, 50 };

    public const int MoneyPerCoin = 250;

    public static void GetRaceScriptParamsFromDifficulty(QuickRaceDifficulty difficulty, out DifficultyConfig config)
    {
        config = new DifficultyConfig();
        switch (difficulty)
        {
            case QuickRaceDifficulty.Easy:
                config.Difficulty = 0.25f;
                break;
            case QuickRaceDifficulty.Medium:
                config.Difficulty = 0.5f;
                break;
            case QuickRaceDifficulty.Hard:
                config.Difficulty = 0.75f;
                break;
        }
        config.MaxOffsetUp = 0.4f;
        config.MaxOffsetDown = 0.25f;
        config.TargetsOffset = 0.0f;
    }
}
