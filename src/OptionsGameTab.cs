using UnityEngine;

/// <summary>
/// The game tab of the options screen; its settings are not part of this code.
/// </summary>
public class OptionsGameTab : NGUIBaseScreen
{
	public override ScreenType Type
	{
		get { return ScreenType.Options; }
	}
}
