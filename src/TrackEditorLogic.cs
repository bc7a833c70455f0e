using UnityEngine;

/// <summary>
/// State of the track editor as seen by the track pieces: what it is doing and which object is selected.
/// </summary>
public class TrackEditorLogic : MonoBehaviour
{
	public enum States
	{
		Edit,
	}

	private States state = States.Edit;
	private GameObject selectedObj;

	public States State
	{
		get { return state; }
	}

	public GameObject SelectedObj
	{
		get { return selectedObj; }
	}
}
