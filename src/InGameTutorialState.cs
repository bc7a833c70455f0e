/// <summary>
/// The screens of the in-game tutorial, in the order they are shown.
/// </summary>
public enum InGameTutorialState
{
	Welcome,
	ThrottleBrake,
	Steer,
	Drift,
	BoostBar,
	Boost,
	PowerUpsAcquire,
	PowerUpsInfo1,
	PowerUpsInfo2,
	PowerUpsUse,
	GoodBye,
}
