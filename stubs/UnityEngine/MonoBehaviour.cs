// Stand-in for the Unity engine's MonoBehaviour: base of scripts, which receive the engine's messages.
namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
	}
}
