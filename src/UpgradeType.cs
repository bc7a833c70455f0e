/// <summary>
/// The seven upgrades of a car; the values 0 to 6 index VehicleSetupInfo.UpgradeLevels and
/// GarageInfo.CarInfo.upgradeLevels.
/// </summary>
public enum UpgradeType
{
    Engine,
    Turbo,
    Tyres,
    Gearbox,
    WeightReduction,
    Brakes,
    Boost
}
