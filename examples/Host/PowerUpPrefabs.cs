using UnityEngine;

/// <summary>
/// Builds what the race level's prefabs and scene hold for power-ups: the "PowerUps/..." prefabs the game
/// loads from Resources, and the level's PickUpManager with pick-ups along the track. Art and sound are
/// blank placeholders.
/// </summary>
public static class PowerUpPrefabs
{
	public const float PickUpHeight = 1.0f;
	public const int PickUpsPerRow = 4;
	
	public static void Build(Track track)
	{
		Mine mine = Prefab<Mine>("PowerUps/Mine", true);
		mine.explosionSound = new AudioClip("MineExplosion");
		mine.explosionFX = Child<ParticleSystem>(mine.gameObject, "ExplosionFX");
		
		// A rigidbody moves with the missile, so it meets still colliders too.
		Missile missile = Prefab<Missile>("PowerUps/Missile", true);
		missile.gameObject.AddComponent<Rigidbody>();
		missile.explosionSound = new AudioClip("MissileExplosion");
		missile.explosionParent = Child<ParticleSystem>(missile.gameObject, "Explosion").transform;
		
		Prefab<OilSpill>("PowerUps/OilSpill", true);
		Prefab<GlueSpill>("PowerUps/GlueSpill", true);
		
		SpringTrap trap = Prefab<SpringTrap>("PowerUps/Trap", true);
		Child<Animation>(trap.gameObject, "Spring");
		trap.triggerFX = Child<ParticleSystem>(trap.gameObject, "TriggerFX");
		
		Prefab<AnimatedCrosshair>("PowerUps/Crosshair", false);
		
		BuildPickUps(track);
	}
	
	/// <summary>
	/// Half-way along each link of the track, a row of pick-ups across it, one in each lane; the rows
	/// take the power-ups in turn. They are on the triggers layer, which missiles fly through.
	/// </summary>
	static void BuildPickUps(Track track)
	{
		GameObject manager = new GameObject("PickUpManager");
		manager.AddComponent<PickUpManager>();
		
		TrackNode[] nodes = track.GetComponentsInChildren<TrackNode>();
		for (int i = 0; i < nodes.Length; ++i)
		{
			Vector3 from = nodes[i].transform.position;
			Vector3 to = nodes[(i + 1) % nodes.Length].transform.position;
			Vector3 right = Vector3.Cross(Vector3.up, to - from).normalized;
			
			for (int lane = 0; lane < PickUpsPerRow; ++lane)
			{
				GameObject item = new GameObject("PickUp" + i + "_" + lane);
				item.transform.parent = manager.transform;
				float side = (lane + 0.5f - 0.5f * PickUpsPerRow) * RaceLevel.NodeWidth / PickUpsPerRow;
				item.transform.position = 0.5f * (from + to) + side * right + new Vector3(0, PickUpHeight, 0);
				item.layer = LayerMask.NameToLayer("Triggers");
				item.AddComponent<BoxCollider>().isTrigger = true;
				item.AddComponent<Renderer>();
				item.AddComponent<PickUpItem>().powerUp = (PowerUpType)(i % 7);
			}
		}
	}
	
	// The root is registered first, so the prefab's scripts never run; only its clones do.
	static T Prefab<T>(string path, bool trigger) where T : Component
	{
		GameObject root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Resources.Add(path, root);
		if (trigger)
		{
			root.AddComponent<BoxCollider>().isTrigger = true;
		}
		root.AddComponent<Renderer>();
		return root.AddComponent<T>();
	}
	
	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		return MenuLevel.Child(parent, name).AddComponent<T>();
	}
}
