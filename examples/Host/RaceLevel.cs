using UnityEngine;

/// <summary>
/// Builds what a race level holds, as the engine would load it: the ground, a closed loop of track
/// nodes under a Track, the StartGrid on its first node, the cameras, debug drawing, the power-ups and
/// the RaceManager, which spawns the cars from the "Vehicles/&lt;model&gt;" prefabs built here. Art is
/// left out.
/// </summary>
public static class RaceLevel
{
	public const float NodeWidth = 20.0f;
	public const float CarMass = 1000.0f;

	/// <summary>
	/// The track of every race level: a long oval, the first node on the start line.
	/// </summary>
	public static readonly Vector3[] NodePositions =
	{
		new Vector3(0, 0, 0), new Vector3(0, 0, 400), new Vector3(0, 0, 800), new Vector3(40, 0, 880),
		new Vector3(120, 0, 880), new Vector3(160, 0, 800), new Vector3(160, 0, 400), new Vector3(160, 0, 0),
		new Vector3(120, 0, -80), new Vector3(40, 0, -80),
	};

	/// <summary>
	/// Registers the level builder under the scene name of every track of the tracks table.
	/// </summary>
	public static void Register()
	{
		foreach (string sceneName in GameDatabase.Instance.Tracks.TrackSceneNames)
		{
			Application.RegisterLevel(sceneName, Build);
		}
	}

	public static void Build()
	{
		BuildVehiclePrefabs();

		GameObject ground = new GameObject("Ground");
		ground.transform.position = new Vector3(80, -0.5f, 400);
		ground.AddComponent<BoxCollider>().size = new Vector3(600, 1, 1400);

		// The nodes go under the track before it links them in its Awake.
		GameObject trackObj = new GameObject("Track");
		for (int i = 0; i < NodePositions.Length; i++)
		{
			GameObject node = new GameObject("Node" + i);
			node.transform.parent = trackObj.transform;
			node.transform.position = NodePositions[i];
			node.AddComponent<TrackNode>().width = NodeWidth;
		}
		Track track = trackObj.AddComponent<Track>();

		GameObject grid = new GameObject("StartGrid");
		grid.transform.position = NodePositions[0];
		grid.transform.rotation = Quaternion.LookRotation(NodePositions[1] - NodePositions[0]);
		grid.AddComponent<StartGrid>();

		new GameObject("DrawHelper").AddComponent<DrawHelper>();
		new GameObject("CameraManager").AddComponent<CameraManager>();
		PowerUpPrefabs.Build(track);
		RaceExtras.BuildSounds();
		RaceManager raceManager = new GameObject("RaceManager").AddComponent<RaceManager>();
		RaceExtras.Build(track, raceManager);
	}

	/// <summary>
	/// One prefab per car model of the vehicles table: the car's collider sits on a child, as the
	/// power-ups expect.
	/// </summary>
	public static void BuildVehiclePrefabs()
	{
		foreach (string vehicleName in GameDatabase.Instance.Vehicles.VehicleNames)
		{
			string model = GameDatabase.Instance.Vehicles[vehicleName].model;
			GameObject root = new GameObject(model);
			Resources.Add(RaceManager.VehiclesPath + model, root);
			GameObject body = new GameObject("Body");
			body.transform.parent = root.transform;
			BoxCollider box = body.AddComponent<BoxCollider>();
			box.center = new Vector3(0, 0.5f, 0);
			box.size = new Vector3(2, 1, 4);
			body.AddComponent<Renderer>();
			root.AddComponent<Rigidbody>().mass = CarMass;
			root.AddComponent<Car>();
			root.AddComponent<LogicPlayer>();
			RaceExtras.BuildVehicleSounds(root);
		}
	}
}
