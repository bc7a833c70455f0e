/// <summary>
/// The rules of a race; EnumStrings maps each one to and from its name.
/// </summary>
public enum RaceType
{
    Race,
    Elimination,
    TimeTrial,
    Evade,
    TimeAttack,
    StatsGathering
}
