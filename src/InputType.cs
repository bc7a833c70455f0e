/// <summary>
/// Who drives a car. Keyboard and Controller1-4 are local humans; AI, Online and StatsGathering
/// are not.
/// </summary>
public enum InputType
{
    Keyboard,
    Controller1,
    Controller2,
    Controller3,
    Controller4,
    AI,
    Online,
    StatsGathering
}
