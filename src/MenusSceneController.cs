using UnityEngine;

/// <summary>
/// The 3D scene behind the menus: one of the background scenes, the career background and the car
/// shown in the garage, with its paintjob and colour.
/// </summary>
public class MenusSceneController : MonoBehaviour
{
	/// <summary>
	/// What the shown car looks like: its prefab, paintjob texture and colour.
	/// </summary>
	public class CarVisualInfo
	{
		public string prefabName;
		public string textureName;
		public Color color;

		public CarVisualInfo(string prefabName, string textureName, Color color)
		{
			this.prefabName = prefabName;
			this.textureName = textureName;
			this.color = color;
		}
	}

	public GameObject[] backgroundScenes;
	public GameObject careerBackground;
	public Transform carPosition;

	private GameObject car;
	private CarVisualInfo carInfo;

	public int SceneIndex { get; private set; }

	public void ChangeScene(int sceneIndex)
	{
		SceneIndex = sceneIndex;
		for ( int i = 0; i < backgroundScenes.Length; i++ )
		{
			backgroundScenes[i].SetActive(i == sceneIndex);
		}
	}

	public void ShowCareerBackground(bool show)
	{
		careerBackground.SetActive(show);
	}

	/// <summary>
	/// Shows the car selected in the user's garage, with its paintjob and colour.
	/// </summary>
	public void LoadUserCar()
	{
		GarageInfo garage = GameSetupInfo.Instance.User.Garage;
		PaintjobsTable.PaintjobEntry paintjob = GameDatabase.Instance.Paintjobs.GetPaintjob(garage.SelectedCarName, garage.SelectedCarPaintjobName);
		LoadCar(new CarVisualInfo(garage.SelectedCarPrefabName, paintjob.texture, paintjob.colors[garage.SelectedCarColorIndex % paintjob.colors.Length]));
	}

	public CarVisualInfo GetUserCar()
	{
		return carInfo;
	}

	/// <summary>
	/// The car model is replaced only when the prefab changes; paintjob and colour are applied
	/// either way.
	/// </summary>
	public void LoadCar(CarVisualInfo info)
	{
		if ( car == null || carInfo.prefabName != info.prefabName )
		{
			if ( car != null )
			{
				Destroy(car);
			}
			car = new GameObject(info.prefabName);
			car.transform.parent = carPosition;
		}
		carInfo = new CarVisualInfo(info.prefabName, info.textureName, info.color);
	}

	public void ChangeCarPaintjob(string paintjobName)
	{
		VehiclesTable vehicles = GameDatabase.Instance.Vehicles;
		string vehicleName = vehicles.VehicleNames[vehicles.GetVehicleIndexFromPrefab(carInfo.prefabName)];
		carInfo.textureName = GameDatabase.Instance.Paintjobs.GetPaintjob(vehicleName, paintjobName).texture;
	}

	public void ChangeCarColor(Color color)
	{
		carInfo.color = color;
	}
}
