// Stand-in for the NGUI UI library's UIButtonScale (with the game's FocusWidget): scales a widget while it is focused.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	/// <summary>
	/// Scales the widget up while it has the focus; nothing is drawn here.
	/// </summary>
	public void FocusWidget(bool focus)
	{
	}
}
