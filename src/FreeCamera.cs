using UnityEngine;

/// <summary>
/// The photo mode camera: starts from the place and view of the camera it replaces.
/// </summary>
public class FreeCamera : MonoBehaviour
{
	public void InitToOtherCamera(Camera otherCamera)
	{
		transform.position = otherCamera.transform.position;
		transform.rotation = otherCamera.transform.rotation;
		camera.fieldOfView = otherCamera.fieldOfView;
	}
}
