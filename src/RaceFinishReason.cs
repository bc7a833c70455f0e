/// <summary>
/// How the last race ended; only a finished race updates the profile.
/// </summary>
public enum RaceFinishReason
{
    Finished,
    QuitThroughMenu
}
