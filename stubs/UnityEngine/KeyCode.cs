// Stand-in for the Unity engine's KeyCode: the keyboard keys.
namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Return,
		Space,
		KeypadEnter,
		LeftControl,
		RightControl,
		LeftShift,
		RightShift,
		LeftAlt,
		RightAlt,
		F1,
		F2,
		F3,
		F4,
		F5,
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow,
		Escape,
		Backspace,
		Tab,
		Delete,
		A,
		D,
		S,
		W,
		Alpha1,
		Alpha2,
		Alpha3,
		Alpha4
	}
}
