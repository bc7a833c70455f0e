/// <summary>
/// The kind of session being played.
/// </summary>
public enum GameType
{
    QuickRace,
    Career,
    Online,
    TrackEditor,
    Tutorial
}
