// Stand-in for the Unity engine's Object: base of every engine object, with creation and destruction of scene objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public string name
		{
			get { GameObject go = Owner(this); return !ReferenceEquals(go, null) && !ReferenceEquals(go, this) ? go.name : objectName; }
			set { GameObject go = Owner(this); if (!ReferenceEquals(go, null) && !ReferenceEquals(go, this)) go.name = value; else objectName = value; }
		}

		// The GameObject an object is or belongs to, null for other objects.
		internal static GameObject Owner(Object obj)
		{
			return obj is Component ? ((Component)obj).owner : obj as GameObject;
		}

		public static implicit operator bool(Object exists)
		{
			return !ReferenceEquals(exists, null) && !exists.destroyed;
		}

		// Destroyed objects compare equal to null, like the engine's.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static Object Instantiate(Object original)
		{
			Transform t = Owner(original).transform;
			return Instantiate(original, t.position, t.rotation);
		}

		// Clones the GameObject (or the component's GameObject) with its children; the clone of the original is returned.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject go = Owner(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(go, null, map);
			clone.name = go.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			clone.RefreshTree();
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			map[source] = clone;
			clone.activeSelfFlag = source.activeSelf;
			clone.layer = source.layer;
			Transform st = source.transform, ct = clone.transform;
			map[st] = ct;
			ct.SetParentRaw(parent);
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					map[c] = clone.AddComponentRaw(c.GetType());
				}
			}
			foreach (Transform child in st.children.ToArray())
			{
				CloneTree(child.gameObject, ct, map);
			}
			return clone;
		}

		// Copies every field along the type chain (stand-in base state excluded), remapping references into the clone.
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						f.SetValue(to, Remap(f.GetValue(from), map));
					}
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (value is Array)
			{
				Array copy = (Array)((Array)value).Clone();
				if (copy.Rank == 1 && !copy.GetType().GetElementType().IsValueType)
				{
					for (int i = 0; i < copy.Length; i++)
					{
						copy.SetValue(Remap(copy.GetValue(i), map), i);
					}
				}
				return copy;
			}
			if (value is IList && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
				{
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			// A serializable class of the game is copied by value into the clone, as the engine serializes it.
			Type type = value == null ? null : value.GetType();
			if (type != null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
			{
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				for (Type t = type; t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						f.SetValue(copy, typeof(Delegate).IsAssignableFrom(f.FieldType) ? null : Remap(f.GetValue(copy), map));
					}
				}
				return copy;
			}
			return value;
		}

		// Deferred to the end of the frame, as in the engine.
		public static void Destroy(Object obj)
		{
			if (obj && !EngineLoop.pendingDestroy.Contains(obj))
			{
				EngineLoop.pendingDestroy.Add(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = Owner(target);
			if (go != null)
			{
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		// Scene objects on active GameObjects only (disabled behaviours included); the array's runtime type is an array of the requested type.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.scene)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						found.Add(c);
					}
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}
	}
}
