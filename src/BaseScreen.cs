using UnityEngine;

namespace FSMExtension
{
	public delegate void ScreenEventDelegate(BaseScreen screen);

	/// <summary>
	/// A screen of the menu state machine: one is active at a time, and it tells when it has
	/// finished fading in.
	/// </summary>
	public abstract class BaseScreen : MonoBehaviour
	{
		public abstract ScreenType Type { get; }

		public event ScreenEventDelegate FinishedFadingIn;

		protected void RaiseFinishedFadingIn()
		{
			if ( FinishedFadingIn != null )
			{
				FinishedFadingIn(this);
			}
		}
	}
}
