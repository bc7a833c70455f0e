// Stand-in for the Unity engine's GameObject: a scene object holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, asset, keepOnLoad;
		Transform ownTransform;

		public int layer { get; set; }

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = (Transform)AddComponentRaw(typeof(Transform));
			EngineLoop.scene.Add(this);
		}

		public Transform transform { get { return ownTransform; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get { return activeSelfFlag && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); }
		}

		// Switching it sends Awake (first time), OnEnable or OnDisable to the scripts of this object and its children.
		public void SetActive(bool value)
		{
			if (activeSelfFlag != value)
			{
				activeSelfFlag = value;
				RefreshTree();
			}
		}

		internal void RefreshTree()
		{
			foreach (Component c in components.ToArray())
			{
				c.Refresh();
			}
			foreach (Transform child in ownTransform.children.ToArray())
			{
				child.gameObject.RefreshTree();
			}
		}

		internal Component AddComponentRaw(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			return c;
		}

		// Components named by RequireComponent are added first when missing.
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent need in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(need.m_Type0) == null && !need.m_Type0.IsAbstract)
				{
					AddComponent(need.m_Type0);
				}
			}
			Component c = AddComponentRaw(componentType);
			c.Refresh();
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(found, false, false);
			return found.ToArray();
		}

		// This object first, then its children; active objects only.
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			Collect(found, true, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool children, bool includeInactive) where T : Component
		{
			if (children && !includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					found.Add((T)c);
				}
			}
			if (children)
			{
				foreach (Transform child in ownTransform.children)
				{
					child.gameObject.Collect(found, true, includeInactive);
				}
			}
		}

		// Calls the method on every script of this object that declares it (with or without the argument);
		// inactive objects and assets get no messages.
		public void SendMessage(string methodName)
		{
			Send(methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			Send(methodName, value, true);
		}

		void Send(string methodName, object value, bool hasArg)
		{
			if (asset || !activeInHierarchy)
			{
				return;
			}
			if (!Deliver(methodName, value, hasArg))
			{
				Debug.LogWarning("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		// Returns whether a script of this object declared the method.
		internal bool Deliver(string methodName, object value, bool hasArg)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				received |= !c.destroyed && c.Send(methodName, value, hasArg);
			}
			return received;
		}
	}
}
