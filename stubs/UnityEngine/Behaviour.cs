// Stand-in for the Unity engine's Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		// Switching it sends OnEnable/OnDisable when the object is active.
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				enabledFlag = value;
				Refresh();
			}
		}
	}
}
