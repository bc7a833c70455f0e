using UnityEngine;

/// <summary>
/// The controls tab of the options screen; its settings are not part of this code.
/// </summary>
public class OptionsControlsTab : NGUIBaseScreen
{
	public override ScreenType Type
	{
		get { return ScreenType.Options; }
	}
}
