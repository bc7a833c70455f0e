/// <summary>
/// Kinds of career unlock, parsed by name in UnlocksTable, which then reads only that kind's
/// fields.
/// </summary>
public enum UnlockType
{
    Track,
    Skin,
    VehicleClass
}
