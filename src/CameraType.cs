/// <summary>
/// The race camera the player prefers; EnumStrings parses and localizes it.
/// </summary>
public enum CameraType
{
    TopDown,
    Far,
    Close
}
