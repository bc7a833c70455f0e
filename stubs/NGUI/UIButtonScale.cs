// Stand-in for the NGUI UI library's UIButtonScale (with the game's FocusWidget): scales a widget while it is focused.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public bool focused { get; private set; }

	public void FocusWidget(bool focus)
	{
		focused = focus;
	}
}
