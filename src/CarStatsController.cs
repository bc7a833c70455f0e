using UnityEngine;

/// <summary>
/// The panel with the stats of the car on show, which the player can hide.
/// </summary>
public class CarStatsController : MonoBehaviour
{
	public UILabel carNameLabel;
	public UILabel carClassLabel;

	public bool Hidden { get; private set; }

	public void HideStats(bool hide)
	{
		Hidden = hide;
		carNameLabel.gameObject.SetActive(!hide);
		carClassLabel.gameObject.SetActive(!hide);
	}

	public void UpdateCarStats(string vehicleName)
	{
		VehiclesTable.VehicleEntry entry = GameDatabase.Instance.Vehicles[vehicleName];
		carNameLabel.text = Localization.instance.Get(vehicleName);
		carClassLabel.text = entry.carClass.ToString();
	}
}
