// Stand-in for the Unity engine's KeyCode: the keyboard keys.
namespace UnityEngine
{
	public enum KeyCode
	{
		Return,
		Space,
		KeypadEnter,
		LeftControl,
		RightControl,
		LeftShift,
		RightShift,
		F1,
		F2,
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow,
		Escape,
		Backspace
	}
}
