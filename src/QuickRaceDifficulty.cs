/// <summary>
/// Three difficulty levels of a quick race, from easiest to hardest.
/// </summary>
public enum QuickRaceDifficulty
{
    Easy,
    Medium,
    Hard
}
