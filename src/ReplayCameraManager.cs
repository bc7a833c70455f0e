/*
 * Switches the view during a replay between track-side replay cameras and the player's game
 * camera, and toggles a free photo camera. Awake finds the race and camera managers, hides each
 * child replay camera and the first child free camera, then disables itself so Update only runs
 * after EnableReplayCameras. Each frame, Update picks a camera from a track node the local player
 * is heading toward. It swaps which camera object is active. currentCamera is shared state that
 * DisableReplayCameras and the photo methods use to restore the previous view.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReplayCameraManager : MonoBehaviour
{
	RaceManager raceManager;
	CameraManager cameraManager;
	ReplayCamera[] replayCameras;
	GameObject currentCamera;
	bool inPhotoMode;
	FreeCamera photoCam;

	public bool InPhotoMode { get { return inPhotoMode; } }
	internal ReplayCamera[] ReplayCameras { get { return replayCameras; } }
	
	void Awake()
	{
		raceManager = FindObjectOfType(typeof(RaceManager)) as RaceManager;
		DebugUtils.Assert( raceManager != null, "You can't have replay cameras if there's no race manager!" );
		cameraManager = FindObjectOfType(typeof(CameraManager)) as CameraManager;
		DebugUtils.Assert( cameraManager != null, "There should be a camera manager in the level!" );

		replayCameras = GetComponentsInChildren<ReplayCamera>( true );
		for (int i = 0; i < replayCameras.Length; i++)
		{
			replayCameras[i].gameObject.SetActive( false );
		}

		FreeCamera[] freeCams = GetComponentsInChildren<FreeCamera>(true);
		if (freeCams.Length > 0)
		{
			//there should only be one of these in the level...
			photoCam = freeCams[0];
			photoCam.gameObject.SetActive(false);
		}
		
		// Update stays off until EnableReplayCameras turns it on, so normal play is not driven by
		// replay cameras.
		this.enabled = false;
	}

	void Start()
	{
		if ( cameraManager.ActiveCamera != null )
		{
			currentCamera = cameraManager.ActiveCamera.gameObject;
		}
	}
	
	void Update()
	{
		if ( raceManager == null || cameraManager == null )
		{
			return;
		}
		
		List<Camera> activeCameras = cameraManager.ActiveCameras;
		// Only the camera at index 0 is kept as current. With two split-screen cameras, the second
		// is hidden.
		for ( int i = 1; i < activeCameras.Count; i++ )
		{
			activeCameras[ i ].gameObject.SetActive( false );
		}

		currentCamera = activeCameras[ 0 ].gameObject;

		LogicPlayer player = raceManager.GetLocalPlayer();
		TrackNode node;
		TrackLink currentLink = player.CurrentLink;
		// A y of 0.5 or more picks the link's Next node, and anything lower picks Prev. For
		// example, 0.7 picks Next and 0.3 picks Prev.
		if ( player.LinkUV.y >= 0.5f )
		{
			node = currentLink.Next;
		}
		else
		{
			node = currentLink.Prev;
		}
		
		ReplayCamera newCamera = node != null ? node.replayCamera : null;
		GameObject obj;
		if ( newCamera == null )
		{
			// Nodes without a replay camera fall back to player 0's game camera.
			obj = cameraManager.GetPlayerGameCameraObj( 0 );
		}
		else
		{
			obj = newCamera.gameObject;
		}
		
		// Objects are toggled only when the chosen camera changes, not every frame.
		if ( obj != currentCamera )
		{
			currentCamera.SetActive( false );
			currentCamera = obj;
			currentCamera.SetActive( true );
		}

		//won't call this if there's no replay cam...
		if ( newCamera != null )
		{
			newCamera.UpdateCamera( player );
		
		}
	}

	public void EnableReplayCameras()
	{
		this.enabled = true;
		foreach( ReplayCamera cam in replayCameras )
		{
			AudioListener audioListener = cam.GetComponent<AudioListener>();
			if ( audioListener != null )
			{
				audioListener.enabled = true;
			}
		}
	}

	public void DisableReplayCameras()
	{
		// If a replay camera was showing, player 0's game camera is restored.
		if ( currentCamera != cameraManager.GetPlayerGameCameraObj( 0 ) )
		{
			currentCamera.SetActive( false );
			currentCamera = cameraManager.GetPlayerGameCameraObj( 0 );
			currentCamera.SetActive( true );
		}
		
		this.enabled = false;
	}

	public void EnablePhotoCamera()
	{
		// The flag is set even when no photo camera exists, so InPhotoMode still reports true.
		inPhotoMode = true;
		if (photoCam == null) return;
		
		currentCamera.SetActive(false);
	
		photoCam.gameObject.SetActive(true);

		//init free cam to the last camera mode
		Camera newCam;
		// The free camera starts from the first top-down or third-person camera, whichever matches
		// the user's preferred camera type.
		if (GameSetupInfo.Instance.User.Options.PreferredCameraType == CameraType.TopDown)
		{
			newCam = cameraManager.TopDownCameras[0].camera;
		}
		else
		{
			newCam = cameraManager.ThirdPersonCameras[0].camera;
		}

		photoCam.InitToOtherCamera(newCam);
	}

	public void DisablePhotoCamera()
	{
		inPhotoMode = false;
		if (photoCam == null) return;

		photoCam.gameObject.SetActive(false);
		// Brings back the camera that was showing before photo mode.
		currentCamera.SetActive(true);
	}
}
