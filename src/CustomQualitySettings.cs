/// <summary>
/// The graphics settings the game keeps on top of Unity's quality levels.
/// </summary>
public class CustomQualitySettings
{
    public static string[] ReflectionsLevelNames = { "Off", "Low", "High" };

    public CustomQualitySettings()
    {
        ReflectionsQualityLevel = ReflectionsLevelNames.Length - 1;
    }

    /// <summary>
    /// An index into ReflectionsLevelNames.
    /// </summary>
    public int ReflectionsQualityLevel { get; set; }
}
