// Stand-in for the NGUI UI library's UIEventListener: hands the clicks an object receives to its listeners.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	/// <summary>
	/// The listener on that object, added if it has none yet.
	/// </summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if ( listener == null )
		{
			listener = go.AddComponent<UIEventListener>();
		}
		return listener;
	}

	// Message sent to the clicked object; a disabled button on it takes no clicks.
	void OnClick()
	{
		UIButton button = GetComponent<UIButton>();
		if ( button != null && !button.isEnabled )
		{
			return;
		}
		if ( onClick != null )
		{
			onClick(gameObject);
		}
	}
}
