// Stand-in for the Unity engine's ForceMode: how AddForce and AddTorque apply their value.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}
}
