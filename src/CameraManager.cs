/*
 * Creates a top-down and a third-person camera for each racer as children of this object, and
 * moves them every frame to follow that racer's car. Start reads the player count and the
 * preferred camera type once, builds the cameras, and switches on only the preferred type for the
 * local players, or for player 0 when none is local. Update then calls UpdateCameras, which places
 * every camera, shown or hidden. Focus turns the local player's cameras toward another transform
 * until focusTimer runs out.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game cameras: per player a top-down and a third-person camera following its car. The one of
/// the user's preferred type is active for the local players (for player 0 when none is local).
/// </summary>
public class CameraManager : MonoBehaviour
{
	/// <summary>
	/// Top-down cameras sit this high above the car and a quarter of it behind; 40 gives 40 m up
	/// and 10 m back.
	/// </summary>
	public float topDownHeight = 40.0f;
	/// <summary>
	/// The third-person cameras use the far pair for both the Far and TopDown types, and the close
	/// pair only for Close.
	/// </summary>
	public float farDistance = 10.0f;
	public float farHeight = 4.0f;
	public float closeDistance = 6.0f;
	public float closeHeight = 2.5f;
	public float focusTime = 1.5f;

	private RaceManager raceManager;
	private Camera[] topDownCameras;
	private Camera[] thirdPersonCameras;
	private CameraType cameraType;
	private Transform focusTarget;
	private float focusTimer;

	public Component[] TopDownCameras
	{
		get { return topDownCameras; }
	}

	public Component[] ThirdPersonCameras
	{
		get { return thirdPersonCameras; }
	}

	/// <summary>
	/// The cameras showing now: the game cameras, or the replay or photo camera in their place.
	/// </summary>
	public List<Camera> ActiveCameras
	{
		get
		{
			List<Camera> active = new List<Camera>();
			// FindObjectsOfType returns only active cameras, so the switched-off cameras of the
			// other type and of other players are left out.
			foreach (Camera cam in FindObjectsOfType(typeof(Camera)))
			{
				active.Add(cam);
			}
			return active;
		}
	}

	public Camera ActiveCamera
	{
		get
		{
			List<Camera> active = ActiveCameras;
			return active.Count > 0 ? active[0] : null;
		}
	}

	public GameObject GetPlayerGameCameraObj(int playerIndex)
	{
		// Far and Close share the third-person camera, and playerIndex must be below the player
		// count Start used.
		Camera cam = (cameraType == CameraType.TopDown) ? topDownCameras[playerIndex] : thirdPersonCameras[playerIndex];
		return cam.gameObject;
	}

	void Start()
	{
		raceManager = FindObjectOfType(typeof(RaceManager)) as RaceManager;
		cameraType = GameSetupInfo.Instance.User.Options.PreferredCameraType;

		int numPlayers = raceManager.NumPlayers;
		topDownCameras = new Camera[numPlayers];
		thirdPersonCameras = new Camera[numPlayers];
		LogicPlayer localPlayer = raceManager.GetLocalPlayer();
		for (int i = 0; i < numPlayers; i++)
		{
			topDownCameras[i] = CreateCamera("TopDownCamera" + i);
			thirdPersonCameras[i] = CreateCamera("ThirdPersonCamera" + i);
			LogicPlayer player = raceManager.GetLogicPlayer(i);
			bool active = player.IsLocalPlayer || (localPlayer == null && i == 0);
			topDownCameras[i].gameObject.SetActive(active && cameraType == CameraType.TopDown);
			thirdPersonCameras[i].gameObject.SetActive(active && cameraType != CameraType.TopDown);
		}
		// Places the cameras before the first Update instead of leaving them at the world origin
		// where CreateCamera puts them.
		UpdateCameras();
	}

	Camera CreateCamera(string cameraName)
	{
		GameObject obj = new GameObject(cameraName);
		obj.transform.parent = transform;
		return obj.AddComponent<Camera>();
	}

	void Update()
	{
		focusTimer -= Time.deltaTime;
		UpdateCameras();
	}

	void UpdateCameras()
	{
		Vector3 up = new Vector3(0.0f, 1.0f, 0.0f);
		float distance = (cameraType == CameraType.Close) ? closeDistance : farDistance;
		float height = (cameraType == CameraType.Close) ? closeHeight : farHeight;
		LogicPlayer localPlayer = raceManager.GetLocalPlayer();
		for (int i = 0; i < topDownCameras.Length; i++)
		{
			LogicPlayer player = raceManager.GetLogicPlayer(i);
			Vector3 target = player.transform.position;
			Vector3 forward = player.transform.forward;
			topDownCameras[i].transform.position = target - 0.25f * topDownHeight * forward + topDownHeight * up;
			thirdPersonCameras[i].transform.position = target - distance * forward + height * up;

			// Only the local player's cameras take the focus; with no local player, localPlayer is
			// null and no camera focuses.
			bool focusing = focusTimer > 0.0f && focusTarget != null && player == localPlayer;
			Vector3 lookAt = focusing ? focusTarget.position : target + up;
			topDownCameras[i].transform.LookAt(lookAt);
			thirdPersonCameras[i].transform.LookAt(lookAt);
		}
	}

	/// <summary>
	/// The local player's cameras look at target for focusTime seconds.
	/// </summary>
	public void Focus(Transform target)
	{
		focusTarget = target;
		focusTimer = focusTime;
	}
}
