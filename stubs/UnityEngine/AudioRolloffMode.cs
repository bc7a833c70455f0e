// Stand-in for the Unity engine's AudioRolloffMode: how a sound fades with distance.
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear
	}
}
