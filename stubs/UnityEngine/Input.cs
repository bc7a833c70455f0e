// Stand-in for the Unity engine's Input: keys, buttons and axes, set by the host through SetKey, SetButton and SetAxis.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), previousKeys = new HashSet<KeyCode>();
		static readonly HashSet<string> buttons = new HashSet<string>(), previousButtons = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		// Stand-in only: what the player holds from now on.
		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				keys.Add(key);
			}
			else
			{
				keys.Remove(key);
			}
		}

		public static void SetButton(string buttonName, bool down)
		{
			if (down)
			{
				buttons.Add(buttonName);
			}
			else
			{
				buttons.Remove(buttonName);
			}
		}

		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !previousKeys.Contains(key); }
		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName) && !previousButtons.Contains(buttonName); }

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0;
		}

		// The end of a frame: what is held now is the previous state of the next frame's GetKeyDown and GetButtonDown.
		internal static void EndFrame()
		{
			previousKeys.Clear();
			previousKeys.UnionWith(keys);
			previousButtons.Clear();
			previousButtons.UnionWith(buttons);
		}

		internal static void Clear()
		{
			keys.Clear();
			previousKeys.Clear();
			buttons.Clear();
			previousButtons.Clear();
			axes.Clear();
		}
	}
}
