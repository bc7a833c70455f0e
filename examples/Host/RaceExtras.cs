using UnityEngine;

/// <summary>
/// Builds what a race level holds beside the race itself: the default sound effects, a reverb zone, the sounds of
/// the vehicle prefabs, the debug overlay, the replay cameras on the track nodes with the photo
/// mode's free camera, the HUD and, in the tutorial level, the in-game tutorial and its screen.
/// Sound clips and pictures are blank placeholders.
/// </summary>
public static class RaceExtras
{
	public const string TutorialLevelName = "babyroom3";
	public const float ReplayCameraHeight = 8.0f;
	public const float ReverbZoneLength = 40.0f;
	public const float ReverbZoneHeight = 4.0f;

	/// <summary>
	/// Before the race manager, so the cars it spawns find the defaults; then the reverb zone.
	/// </summary>
	public static void BuildSounds()
	{
		DefaultSoundEffects defaults = new GameObject("DefaultSoundEffects").AddComponent<DefaultSoundEffects>();
		defaults.defaultGearUpSound = new AudioClip("GearUp");
		defaults.defaultGearDownSound = new AudioClip("GearDown");
		defaults.defaultCrashLowSpeedSound = new AudioClip("CrashLowSpeed");
		defaults.defaultCrashHighSpeedSound = new AudioClip("CrashHighSpeed");
		defaults.defaultSkiddingSound = new AudioClip("Skidding");
		defaults.defaultBoostSound = new AudioClip("Boost");
		defaults.windSound = new AudioClip("Wind");
		defaults.coinCollectedSound = new AudioClip("CoinCollected");
		defaults.pickUpSound = new AudioClip("PickUp");
		defaults.gluePowerUpSound = new AudioClip("GluePowerUp");
		defaults.oilPowerUpSound = new AudioClip("OilPowerUp");
		defaults.minePowerUpSound = new AudioClip("MinePowerUp");
		defaults.trapPowerUpSound = new AudioClip("TrapPowerUp");
		defaults.missilePowerUpSound = new AudioClip("MissilePowerUp");
		defaults.boostFullSound = new AudioClip("BoostFull");

		// A tunnel over the track a quarter of the way along the first straight.
		GameObject zone = new GameObject("ReverbZone");
		zone.transform.position = Vector3.Lerp(RaceLevel.NodePositions[0], RaceLevel.NodePositions[1], 0.25f);
		BoxCollider box = zone.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(RaceLevel.NodeWidth, ReverbZoneHeight, ReverbZoneLength);
		zone.AddComponent<ReverbZone>();
	}

	/// <summary>
	/// After the race manager, which the replay cameras and the tutorial look for.
	/// </summary>
	public static void Build(Track track, RaceManager raceManager)
	{
		new GameObject("DebugInfoManager").AddComponent<DebugInfoManager>();

		// One replay camera beside each track node, and the free camera, under the manager.
		GameObject replay = new GameObject("ReplayCameraManager");
		foreach (TrackNode node in track.GetComponentsInChildren<TrackNode>(true))
		{
			GameObject cam = MenuLevel.Child(replay, "ReplayCamera" + node.name);
			cam.transform.position = node.RightPos + new Vector3(0, ReplayCameraHeight, 0);
			cam.AddComponent<Camera>();
			cam.AddComponent<AudioListener>().enabled = false;
			node.replayCamera = cam.AddComponent<ReplayCamera>();
		}
		GameObject free = MenuLevel.Child(replay, "FreeCamera");
		free.AddComponent<Camera>();
		free.AddComponent<FreeCamera>();
		replay.AddComponent<ReplayCameraManager>();

		GameObject hud = new GameObject("HUD");
		raceManager.hudMessageLabel = PowerUpPrefabs.Child<UILabel>(hud, "MessageLabel");
		raceManager.tutorialProgressBar = PowerUpPrefabs.Child<UISlider>(hud, "TutorialProgressBar");
		if (Application.loadedLevelName != TutorialLevelName)
		{
			return;
		}

		InGameTutorialScreen screen = MenuLevel.AddScreen<InGameTutorialScreen>(hud);
		screen.gameObject.SetActive(false);
		raceManager.tutorialScreen = screen;
		new GameObject("InGameTutorialManager").AddComponent<InGameTutorialManager>();
	}

	/// <summary>
	/// A vehicle prefab's sounds: two engine layers crossfading in the middle of the revs; every
	/// other clip comes from the level's defaults.
	/// </summary>
	public static void BuildVehicleSounds(GameObject root)
	{
		CarSoundController sound = root.AddComponent<CarSoundController>();
		CarSoundController.EngineSound low = new CarSoundController.EngineSound();
		low.sound = new AudioClip("EngineLow");
		low.maxRevsProp = 0.6f;
		CarSoundController.EngineSound high = new CarSoundController.EngineSound();
		high.sound = new AudioClip("EngineHigh");
		high.minRevsProp = 0.4f;
		high.minPitch = 0.8f;
		high.maxPitch = 1.6f;
		sound.engineSounds = new CarSoundController.EngineSound[] { low, high };
	}
}
