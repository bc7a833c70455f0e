/// <summary>
/// Vehicle classes, ordered from the weakest (C) to the strongest (S); code compares them by value.
/// </summary>
public enum VehicleClass
{
    C,
    B,
    A,
    S
}
