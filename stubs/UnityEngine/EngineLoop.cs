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
		const float TouchDepth = 1e-3f;
		// The pairs of colliders overlapping after the last contact pass.
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		// One frame: Start (once) and Update of every live script, LateUpdate, OnGUI, rigidbodies, contacts,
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
				Contacts();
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

		// The contact pass over the live, enabled box colliders. A pair meets only when one of them moves with a
		// rigidbody. A pair that starts to overlap sends OnTriggerEnter when either is a trigger, else OnCollisionEnter;
		// a trigger pair that stops overlapping sends OnTriggerExit. A destroyed or disabled collider leaves no message.
		static void Contacts()
		{
			List<BoxCollider> boxes = new List<BoxCollider>();
			foreach (GameObject go in scene.ToArray())
			{
				boxes.AddRange(go.components.OfType<BoxCollider>().Where(Touchable));
			}
			int count = boxes.Count;
			bool[] moving = new bool[count];
			Vector3[] centres = new Vector3[count], halves = new Vector3[count];
			for (int i = 0; i < count; i++)
			{
				moving[i] = boxes[i].attachedRigidbody != null;
				boxes[i].GetWorldBox(out centres[i], out halves[i]);
			}
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < count; i++)
			{
				for (int j = i + 1; j < count; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					if (!(moving[i] || moving[j]) || !Overlap(centres[i], halves[i], centres[j], halves[j]) || !Touchable(a) || !Touchable(b))
					{
						continue;
					}
					now.Add((a, b));
					if (touching.Contains((a, b)) || touching.Contains((b, a)))
					{
						continue;
					}
					if (a.isTrigger || b.isTrigger)
					{
						Trigger("OnTriggerEnter", a, b);
					}
					else
					{
						Collide(a, b);
						Collide(b, a);
					}
				}
			}
			foreach ((BoxCollider a, BoxCollider b) in touching)
			{
				if ((a.isTrigger || b.isTrigger) && Touchable(a) && Touchable(b) && !now.Contains((a, b)) && !now.Contains((b, a)))
				{
					Trigger("OnTriggerExit", a, b);
				}
			}
			touching = now;
		}

		// Boxes that overlap by less than TouchDepth on an axis only touch.
		static bool Overlap(Vector3 c, Vector3 half, Vector3 oc, Vector3 ohalf)
		{
			return System.Math.Abs(c.x - oc.x) < half.x + ohalf.x - TouchDepth
				&& System.Math.Abs(c.y - oc.y) < half.y + ohalf.y - TouchDepth
				&& System.Math.Abs(c.z - oc.z) < half.z + ohalf.z - TouchDepth;
		}

		static bool Touchable(Collider c)
		{
			return c.live && c.enabled;
		}

		// Each collider's object, and the object of the rigidbody it moves with, gets the other collider.
		static void Trigger(string message, Collider a, Collider b)
		{
			foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
			{
				Rigidbody body = self.attachedRigidbody;
				Send(self.gameObject, message, other);
				if (body != null && body.gameObject != self.gameObject)
				{
					Send(body.gameObject, message, other);
				}
			}
		}

		// The object of the collider's rigidbody gets the other collider, the velocity relative to it and their contact.
		static void Collide(Collider self, Collider other)
		{
			Rigidbody body = self.attachedRigidbody, otherBody = other.attachedRigidbody;
			if (body != null)
			{
				Vector3 velocity = body.velocity - (otherBody != null ? otherBody.velocity : Vector3.zero);
				Send(body.gameObject, "OnCollisionEnter", new Collision(other, velocity, new ContactPoint { thisCollider = self, otherCollider = other }));
			}
		}

		static void Send(GameObject go, string message, object arg)
		{
			if (go.activeInHierarchy)
			{
				go.Deliver(message, arg, true);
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
			touching.Clear();
			inFrame = false;
			Time.timeScale = 1;
			Time.time = 0;
			Time.deltaTime = 0;
			Input.Clear();
			Application.Clear();
		}
	}
}
