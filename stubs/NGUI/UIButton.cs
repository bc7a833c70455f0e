// Stand-in for the NGUI UI library's UIButton (with the game's ForceHover): a button that can be turned off.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public Color defaultColor { get; set; } = Color.white;

	/// <summary>
	/// A disabled button ignores clicks (see UIEventListener).
	/// </summary>
	public bool isEnabled { get; set; } = true;

	/// <summary>
	/// Shows the button as hovered (or not) without the mouse, for keyboard and gamepad focus; nothing is drawn here.
	/// </summary>
	public void ForceHover(bool hover)
	{
	}
}
