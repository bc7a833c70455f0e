// Stand-in for the Unity engine's Component: a part attached to a GameObject.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken, live, started;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponents<T>() where T : Component { return owner.GetComponents<T>(); }

		// Brings the engine's messages up to date with the component's state: Awake once when first active,
		// then OnEnable/OnDisable as it goes live or not. An asset's components never get messages.
		internal void Refresh()
		{
			bool active = !destroyed && owner != null && !owner.asset && owner.activeInHierarchy;
			if (active && !awoken)
			{
				awoken = true;
				Send("Awake", null, false);
				active = !destroyed && owner.activeInHierarchy;
			}
			bool want = active && awoken && (!(this is Behaviour) || ((Behaviour)this).enabledFlag);
			if (want != live)
			{
				live = want;
				Send(want ? "OnEnable" : "OnDisable", null, false);
			}
		}

		static readonly Dictionary<(Type, string, bool), MethodInfo> messageCache = new Dictionary<(Type, string, bool), MethodInfo>();

		// A message method of a script, found along the whole type chain, private ones included; the most-derived wins.
		internal static MethodInfo FindMessage(Type type, string name, bool hasArg)
		{
			MethodInfo found;
			if (messageCache.TryGetValue((type, name, hasArg), out found))
			{
				return found;
			}
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo other = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1)
					{
						continue;
					}
					if ((m.GetParameters().Length == 1) == hasArg)
					{
						found = m;
					}
					else
					{
						other = m;
					}
				}
				found = found ?? other;
			}
			messageCache[(type, name, hasArg)] = found;
			return found;
		}

		// Calls a message on this component if it is a script declaring it; returns whether it did.
		internal bool Send(string name, object arg, bool hasArg)
		{
			if (!(this is MonoBehaviour))
			{
				return false;
			}
			MethodInfo m = FindMessage(GetType(), name, hasArg);
			if (m == null)
			{
				return false;
			}
			try
			{
				m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}
	}
}
