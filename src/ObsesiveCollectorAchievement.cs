/// <summary>
/// Checked after each upgrade purchase: unlocks only when the garage owns at least as many vehicles
/// as the vehicle table lists and, for owned-car indexes 0 up to that count, every upgrade slot is
/// above level zero. The scan stops at the first slot found at zero, and a car with no upgrade
/// slots leaves the result unchanged.
/// </summary>
public class ObsesiveCollectorAchievement : BaseAchievement
{
	public ObsesiveCollectorAchievement(AchievementsManager manager) : base(manager)
	{
	}

	public override AchievementType Type
	{
		get
		{
			return AchievementType.ObsesiveCollector;
		}
	}

	public override void OnUpgradePurchased(GameSetupInfo setupInfo)
	{
		if (this.Unlocked)
		{
			return;
		}
		GarageInfo garage = setupInfo.User.Garage;
		VehiclesTable vehicles = GameDatabase.Instance.Vehicles;
		int count = vehicles.VehicleNames.Count;
		if (garage.NumVehiclesOwned >= count)
		{
			bool allUpgraded = true;
			for (int i = 0; i < count; i++)
			{
				GarageInfo.CarInfo ownedCarInfo = garage.GetOwnedCarInfo(i);
				for (int j = 0; j < ownedCarInfo.upgradeLevels.Length; j++)
				{
					// Any slot at level zero stops both loops; a car with an empty upgradeLevels
					// array leaves allUpgraded unchanged.
					allUpgraded = (ownedCarInfo.upgradeLevels[j] > 0);
					if (!allUpgraded)
					{
						break;
					}
				}
				if (!allUpgraded)
				{
					break;
				}
			}
			if (allUpgraded)
			{
				this.Unlock();
			}
		}
	}
}
