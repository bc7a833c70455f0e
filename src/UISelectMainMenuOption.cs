using UnityEngine;

/// <summary>
/// The main menu's list of seven items: up and down move the selection, confirm or a click selects
/// it, unless the item is locked.
/// </summary>
public class UISelectMainMenuOption : MonoBehaviour
{
	public delegate void ElementSelectedDelegate(GameObject go);

	public ElementSelectedDelegate onElementSelected;

	public string[] elementNames = { "Career", "Quick_Race", "Online", "Track_Editor", "Options", "Extras", "Exit_Game" };
	public bool[] locked = new bool[7];
	public float timeToChangeItem = 0.2f;

	private float timeSinceLastMove;
	private bool confirmHeld;

	public int SelectedItem { get; private set; }

	public string SelectedElemName
	{
		get { return elementNames[SelectedItem]; }
	}

	void OnEnable()
	{
		// A confirm still held from the screen before must be released first.
		confirmHeld = true;
		timeSinceLastMove = 0.0f;
	}

	void Update()
	{
		timeSinceLastMove += Time.deltaTime;

		float vertical = NGUIBaseScreen.ReadAxis(NGUIBaseScreen.VerticalAxisName, KeyCode.UpArrow, KeyCode.DownArrow);
		if ( timeSinceLastMove >= timeToChangeItem && Mathf.Abs(vertical) > 0.5f )
		{
			int step = vertical > 0.0f ? 1 : elementNames.Length - 1;
			SelectedItem = (SelectedItem + step) % elementNames.Length;
			timeSinceLastMove = 0.0f;
		}

		bool confirm = NGUIBaseScreen.ReadConfirm() || Input.GetButton(NGUIBaseScreen.StartButtonName);
		if ( confirm && !confirmHeld )
		{
			OnClick();
		}
		confirmHeld = confirm;
	}

	void OnClick()
	{
		if ( !locked[SelectedItem] && onElementSelected != null )
		{
			onElementSelected(gameObject);
		}
	}
}
