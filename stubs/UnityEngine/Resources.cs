// Stand-in for the Unity engine's Resources: assets by path, registered by the host, or text files beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// Stand-in only: registers an asset (a prefab GameObject, a clip, ...) under a path. A GameObject and its
		// children leave the scene: an asset's scripts get no messages, only its clones from Instantiate run.
		// Recipe for a prefab whose own scripts never run at all: `var go = new GameObject("Mine");
		// Resources.Add("PowerUps/Mine", go);` then add its components, and create children with
		// `new GameObject(..)`, set `transform.parent` to a transform of the asset, then add their components.
		// (Components added before Resources.Add got Awake/OnEnable as scene objects, like a scene's own objects.)
		public static void Add(string path, Object asset)
		{
			assets[path] = asset;
			GameObject go = Object.Owner(asset);
			if (go != null)
			{
				MarkAsset(go.transform.root.gameObject);
				go.transform.root.gameObject.RefreshTree();
			}
		}

		internal static void MarkAsset(GameObject go)
		{
			go.asset = true;
			EngineLoop.scene.Remove(go);
			foreach (Transform child in go.transform.children)
			{
				MarkAsset(child.gameObject);
			}
		}

		// A registered asset, else a TextAsset read from Resources/<path>.txt, else null.
		public static Object Load(string path)
		{
			Object asset;
			if (assets.TryGetValue(path, out asset))
			{
				return asset;
			}
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
		}
	}
}
