using UnityEngine;

/// <summary>
/// Builds what the race level's prefabs and scene hold for power-ups: the "PowerUps/..." prefabs the game
/// loads from Resources, and the level's PickUpManager with pick-ups along the track. Art and sound are
/// blank placeholders.
/// </summary>
public static class PowerUpPrefabs
{
	public const float PickUpHeight = 1.0f;
	
	public static void Build(Track track)
	{
		Mine mine = Prefab<Mine>("PowerUps/Mine", true);
		mine.explosionSound = new AudioClip("MineExplosion");
		mine.explosionFX = Child<ParticleSystem>(mine.gameObject, "ExplosionFX");
		
		Missile missile = Prefab<Missile>("PowerUps/Missile", true);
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
	/// One pick-up half-way along each link of the track, the power-ups taken in turn.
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
			
			GameObject item = new GameObject("PickUp" + i);
			item.transform.parent = manager.transform;
			item.transform.position = 0.5f * (from + to) + new Vector3(0, PickUpHeight, 0);
			item.AddComponent<BoxCollider>().isTrigger = true;
			item.AddComponent<Renderer>();
			item.AddComponent<PickUpItem>().powerUp = (PowerUpType)(i % 7);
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
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child.AddComponent<T>();
	}
}
