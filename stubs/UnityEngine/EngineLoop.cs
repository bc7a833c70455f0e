// Stand-in for the Unity engine's player loop: the host runs frames with Step and empties the scene with Clear.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static string pendingLevel;
		internal static bool inFrame;

		// One frame: Start (once) and Update of every live script, LateUpdate, OnGUI, rigidbodies,
		// then pending Destroy calls and level load. Objects created during the frame start in the next one.
		public static void Step(float dt)
		{
			inFrame = true;
			try
			{
				Time.deltaTime = dt * Time.timeScale;
				Time.time += Time.deltaTime;
				List<Component> scripts = new List<Component>();
				foreach (GameObject go in scene.ToArray())
				{
					scripts.AddRange(go.components.Where(c => c is MonoBehaviour && c.live));
				}
				foreach (Component c in scripts)
				{
					if (c.live && !c.started)
					{
						c.started = true;
						c.Send("Start", null, false);
					}
				}
				Run(scripts, "Update");
				Run(scripts, "LateUpdate");
				Run(scripts, "OnGUI");
				foreach (GameObject go in scene.ToArray())
				{
					foreach (Rigidbody body in go.components.OfType<Rigidbody>().ToArray())
					{
						if (body.live)
						{
							body.Step(Time.deltaTime);
						}
					}
				}
				DestroyPending();
				if (pendingLevel != null)
				{
					string level = pendingLevel;
					pendingLevel = null;
					Application.DoLoadLevel(level);
				}
			}
			finally
			{
				Input.EndFrame();
				inFrame = false;
			}
		}

		static void Run(List<Component> scripts, string message)
		{
			foreach (Component c in scripts)
			{
				if (c.live && c.started)
				{
					c.Send(message, null, false);
				}
			}
		}

		// Runs frames of dt seconds until the given time has passed.
		public static void Run(float seconds, float dt = 0.02f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += dt)
			{
				Step(dt);
			}
		}

		internal static void DestroyPending()
		{
			while (pendingDestroy.Count > 0)
			{
				Object obj = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				if (obj is GameObject)
				{
					DestroyTree((GameObject)obj);
				}
				else if (obj is Component && !(obj is Transform))
				{
					DestroyComponent((Component)obj);
				}
				else
				{
					obj.destroyed = true;
				}
			}
		}

		static void DestroyTree(GameObject go)
		{
			if (go.destroyed)
			{
				return;
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyTree(child.gameObject);
			}
			foreach (Component c in go.components.ToArray())
			{
				DestroyComponent(c);
			}
			go.transform.SetParentRaw(null);
			go.transform.destroyed = true;
			go.destroyed = true;
			scene.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed || c is Transform)
			{
				return;
			}
			c.destroyed = true;
			c.Refresh();
			if (c.awoken)
			{
				c.Send("OnDestroy", null, false);
			}
			c.owner.components.Remove(c);
		}

		// Empties the scene (DontDestroyOnLoad objects too) without messages and resets time, input and pending loads.
		// Registered assets and levels stay.
		public static void Clear()
		{
			foreach (GameObject go in scene.ToArray())
			{
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
				go.destroyed = true;
			}
			scene.Clear();
			pendingDestroy.Clear();
			pendingLevel = null;
			inFrame = false;
			Time.timeScale = 1;
			Time.time = 0;
			Time.deltaTime = 0;
			Input.Clear();
			Application.Clear();
		}
	}
}
