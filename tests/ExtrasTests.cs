/*
 * Drives the race and menu levels through EngineLoop with simulated keys and pad buttons at a
 * fixed step, then checks car audio, the debug overlay, replay and photo cameras, stats-gathering
 * output, the in-game tutorial and achievements. Most tests start a quick race with StartRace,
 * hold keys with Input.SetKey or Hold, and advance time with EngineLoop.Step, EngineLoop.Run or
 * RunUntil, which fails the test once its time limit passes. Audio checks index the car's
 * AudioSource children by the constants below, so they depend on the order in which those sources
 * are added. A key that is set stays held across steps until it is cleared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ExtrasTests : GameTest
{
	/// <summary>
	/// Every step in this class uses this size, so 0.1 s is five steps; it also sets expected
	/// values, such as a skid volume of 0.5 × 0.02 / 0.1 = 0.1 after one drifting step.
	/// </summary>
	const float Dt = 0.02f;
	// The car's audio sources, in the order CarSoundController adds them, then its engine layers.
	const int Skid = 0, Crash = 1, Gearbox = 2, Boost = 3, Wind = 4, PowerUp = 5, EngineLow = 6, EngineHigh = 7;

	static RaceManager Load(string level)
	{
		// Both levels are registered before loading, so a race started here can go back to the
		// menu; the single step lets the new level's objects start before RaceManager is looked
		// up.
		RaceLevel.Register();
		MenuLevel.Register();
		Application.LoadLevel(level);
		EngineLoop.Step(Dt);
		return (RaceManager)UnityEngine.Object.FindObjectOfType(typeof(RaceManager));
	}

	/// <summary>
	/// The race tests' quick race on test_track, the keyboard player against one AI car, with the menu
	/// level to go back to.
	/// </summary>
	static RaceManager StartRace()
	{
		// The menu level is registered first so that a finished or quit race has a level to load,
		// which WinTheRace checks.
		MenuLevel.Register();
		return RaceTests.StartRace();
	}

	static AudioSource[] Sources(LogicPlayer player)
	{
		// The returned order is what the index constants rely on, so Sources(p)[Crash] is the
		// car's crash source.
		return player.GetComponentsInChildren<AudioSource>();
	}

	static void Hold(bool down, params KeyCode[] keys)
	{
		// Each key keeps the given state across later steps until it is set again.
		foreach (KeyCode key in keys)
		{
			Input.SetKey(key, down);
		}
	}

	internal static void RunUntil(Func<bool> done, float limit)
	{
		// The condition is checked before each step, so nothing runs if it already holds; t grows
		// by Dt per step, and the assert fails once it reaches the limit, for example after about
		// 100 steps with a limit of 2.
		for (float t = 0; !done(); t += Dt)
		{
			Assert.True(t < limit, "timed out");
			EngineLoop.Step(Dt);
		}
	}

	/// <summary>
	/// The car, going at the given speed, meets the wall: it is put out of the way for a frame, then
	/// around the car, and the engine tells the car of the contact.
	/// </summary>
	static void Hit(LogicPlayer player, Collider wall, float speed, int layer = 0)
	{
		// Layer 0 is the default; passing the Wheels layer puts the car's box collider on that
		// layer, so the test can check that wheel contacts are treated differently.
		player.GetComponentInChildren<BoxCollider>().gameObject.layer = layer;
		// Moving the wall well above the car for one step separates them, so the next placement is
		// a new contact and not a continuing one.
		wall.transform.position = player.transform.position + new Vector3(0, 100, 0);
		EngineLoop.Step(Dt);
		// The velocity is set after the separating step, so the car carries exactly this speed
		// when the overlap is found.
		player.rigidbody.velocity = speed * player.transform.forward;
		wall.transform.position = player.transform.position;
		EngineLoop.Step(Dt);
	}

	[Fact]
	public void EngineLayersCrossfadeAndPitchWithTheRevsAndPausingSilencesThem()
	{
		Car car = StartRace().GetLocalPlayer().CarComponent;
		AudioSource[] sources = Sources(car.logicPlayer);
		AudioSource low = sources[EngineLow], high = sources[EngineHigh];
		EngineLoop.Step(Dt);
		// At idle only the low layer plays, at pitch 1 and volume 0.4, while the high layer stays
		// silent.
		Assert.True(low.isPlaying && !high.isPlaying && high.volume == 0);
		Assert.Equal(1.0f, low.pitch);
		Assert.Equal(0.4f, low.volume, 3);

		// Heard as an AI car, then as a human one again.
		CarSoundController sound = car.GetComponent<CarSoundController>();
		// Switching to AI and back to human must leave the low layer unmuted and back at its idle
		// volume.
		sound.IsHuman = false;
		EngineLoop.Step(Dt);
		sound.IsHuman = true;
		EngineLoop.Step(Dt);
		Assert.False(low.mute);
		Assert.Equal(0.4f, low.volume, 3);

		Input.SetKey(KeyCode.UpArrow, true);
		Func<float> revs = () => (car.engine.rpm - car.engine.minEngineRPM) / (car.engine.maxEngineRPM - car.engine.minEngineRPM);
		// The revs are normalised to 0..1; waiting for 0.45 to 0.55 puts them inside the 0.4 to
		// 0.6 band where both layers blend.
		RunUntil(() => revs() > 0.45f && revs() < 0.55f, 10);
		// At r = 0.5: prop = (0.5 − 0.4) / 0.2 = 0.5 and volume = Lerp(0.4, 1, 0.5) = 0.7, so each
		// layer sits at 0.35; low pitch = Lerp(1, 1.5, 0.833) ≈ 1.417 and high pitch = Lerp(0.8,
		// 1.6, 0.167) ≈ 0.933.
		float r = revs(), prop = (r - 0.4f) / 0.2f, volume = Mathf.Lerp(0.4f, 1.0f, r);
		Assert.True(low.isPlaying && high.isPlaying);
		Assert.Equal((1 - prop) * volume, low.volume, 3);
		Assert.Equal(prop * volume, high.volume, 3);
		Assert.Equal(Mathf.Lerp(1.0f, 1.5f, r / 0.6f), low.pitch, 3);
		Assert.Equal(Mathf.Lerp(0.8f, 1.6f, (r - 0.4f) / 0.6f), high.pitch, 3);

		// With time scale 0 the game is paused, and one step is enough to bring both engine layers
		// to zero volume.
		Time.timeScale = 0;
		EngineLoop.Step(Dt);
		Assert.True(low.volume == 0 && high.volume == 0);
	}

	[Fact]
	public void SkidRampsUpWhileDriftingBoostFadesInAndOutAndWindFollowsTheSpeed()
	{
		Car car = StartRace().GetLocalPlayer().CarComponent;
		AudioSource[] sources = Sources(car.logicPlayer);
		Input.SetKey(KeyCode.UpArrow, true);
		EngineLoop.Run(2, Dt);
		// Wind is scaled against 200 km/h: at 100 km/h prop is 0.5, so pitch is Lerp(1, 2.5, 0.5)
		// = 1.75 and volume is 0.5² = 0.25.
		float prop = car.groundSpeed / Utils.KmhToMs(200);
		Assert.Equal(Mathf.Lerp(1.0f, 2.5f, prop), sources[Wind].pitch, 3);
		Assert.Equal(prop * prop, sources[Wind].volume, 3);

		// Holding Ctrl while steering starts a drift on the next step.
		Hold(true, KeyCode.LeftControl, KeyCode.RightArrow);
		EngineLoop.Step(Dt);
		Assert.True(car.drifting);
		// Skid volume rises by 0.5 over 0.1 s and stops at 0.5; after release it drops to 0 in a
		// single step rather than fading.
		Assert.Equal(0.5f * Dt / 0.1f, sources[Skid].volume, 3);
		EngineLoop.Run(0.1f, Dt);
		Assert.Equal(0.5f, sources[Skid].volume, 3);
		Hold(false, KeyCode.LeftControl, KeyCode.RightArrow);
		EngineLoop.Step(Dt);
		Assert.Equal(0, sources[Skid].volume);

		// A full bar lets boost be held the whole time: the boost sound fades in to 1 over about
		// 0.3 s, and after release it fades out over about 0.6 s before it stops playing.
		car.BoostBar = 1;
		Input.SetKey(KeyCode.LeftShift, true);
		EngineLoop.Run(0.1f, Dt);
		Assert.True(sources[Boost].isPlaying);
		Assert.InRange(sources[Boost].volume, 0.2f, 0.4f);
		EngineLoop.Run(0.2f, Dt);
		Assert.Equal(1, sources[Boost].volume);
		Input.SetKey(KeyCode.LeftShift, false);
		EngineLoop.Run(0.3f, Dt);
		Assert.True(sources[Boost].isPlaying);
		Assert.InRange(sources[Boost].volume, 0.3f, 0.5f);
		EngineLoop.Run(0.3f, Dt);
		Assert.False(sources[Boost].isPlaying);
	}

	[Fact]
	public void CrashesSoundByImpactSpeedOrTheirCustomSoundButNotOnWheelsTooOftenOrForAnAICar()
	{
		RaceManager race = StartRace();
		LogicPlayer player = race.GetLocalPlayer(), rival = race.GetLogicPlayer(1);
		DefaultSoundEffects defaults = DefaultSoundEffects.Instance;
		Collider wall = new GameObject("Wall").AddComponent<BoxCollider>();
		AudioSource crash = Sources(player)[Crash];
		// A short run first, so the car has settled on the track before the impacts.
		EngineLoop.Run(0.3f, Dt);

		// Of this sequence, only three hits make sounds: the first 30 m/s hit plays the high-speed
		// clip, the 5 m/s hit after a pause plays the low-speed clip, and the hit on the wall with
		// a CustomCrashSound plays that clip. The repeat straight after the first hit, the 2 m/s
		// hit and the hit on the Wheels layer add nothing.
		Hit(player, wall, 30);
		Hit(player, wall, 30);
		EngineLoop.Run(0.3f, Dt);
		Hit(player, wall, 5);
		EngineLoop.Run(0.3f, Dt);
		Hit(player, wall, 2);
		Hit(player, wall, 30, LayerMask.NameToLayer("Wheels"));
		AudioClip custom = new AudioClip("Custom");
		wall.gameObject.AddComponent<CustomCrashSound>().sound = custom;
		Hit(player, wall, 30);
		// The AI rival hits the same wall, but nothing plays on its crash source.
		Hit(rival, wall, 30);
		Assert.Equal(new[] { defaults.defaultCrashHighSpeedSound, defaults.defaultCrashLowSpeedSound, custom },
			crash.oneShots.Select(shot => shot.Key));
		Assert.Empty(Sources(rival)[Crash].oneShots);
	}

	[Fact]
	public void ReverbFadesInAndOutGearShiftsAboveFirstPlayAndRaceEventsSoundForTheLocalPlayerOnly()
	{
		RaceManager race = StartRace();
		LogicPlayer player = race.GetLocalPlayer(), rival = race.GetLogicPlayer(1);
		Car car = player.CarComponent;
		AudioSource gears = Sources(player)[Gearbox];
		int ups = 0, downs = 0;
		// The shift events are counted here so they can be compared with the gear one-shots
		// played.
		car.gearbox.GearShiftedUp += gearbox => ups++;
		car.gearbox.GearShiftedDown += gearbox => downs++;

		// Down the first straight, through the reverb zone over it, which fades in and out in half a second.
		AudioReverbFilter[] filters = player.GetComponentsInChildren<AudioReverbFilter>();
		Input.SetKey(KeyCode.UpArrow, true);
		// The filters switch on as the car enters the zone with a density part way up, reach 100
		// after half a second, and then start falling once the car leaves. They switch off after
		// another half second.
		RunUntil(() => filters.All(f => f.enabled), 20);
		Assert.True(filters.All(f => f.density > 0 && f.density < 10));
		EngineLoop.Run(0.5f, Dt);
		Assert.True(filters.All(f => f.enabled && f.density == 100));
		RunUntil(() => filters.All(f => f.density < 100), 10);
		Assert.True(filters.All(f => f.enabled && f.density > 90));
		EngineLoop.Run(0.5f, Dt);
		Assert.True(filters.All(f => !f.enabled));

		// The car accelerates to fourth gear and then holds the down arrow until it is back in
		// first, so it shifts both ways.
		RunUntil(() => car.gearbox.currentGear >= 4, 30);
		Hold(false, KeyCode.UpArrow);
		Hold(true, KeyCode.DownArrow);
		RunUntil(() => car.gearbox.currentGear == 1, 30);
		DefaultSoundEffects defaults = DefaultSoundEffects.Instance;
		// Every up shift plays the gear-up clip, while the gear-down clips number one fewer than
		// the down shifts counted.
		Assert.Equal(ups, gears.oneShots.Count(shot => shot.Key == defaults.defaultGearUpSound));
		Assert.Equal(downs - 1, gears.oneShots.Count(shot => shot.Key == defaults.defaultGearDownSound));

		// The player took a boost fill on the straight and fills the bar with it, then drops a mine; the
		// rival, put on a pick-up of its lane, takes one and gets a full bar in silence.
		Assert.Equal(PowerUpType.BoostFill, player.CurrentPowerUpType);
		// The pick-up used is the one within 1 unit of the rival's x, and the rival is placed on
		// it at ground height.
		PickUpItem pickUp = UnityEngine.Object.FindObjectsOfType(typeof(PickUpItem)).Cast<PickUpItem>()
			.First(p => Mathf.Abs(p.transform.position.x - rival.transform.position.x) < 1);
		rival.transform.position = new Vector3(pickUp.transform.position.x, 0, pickUp.transform.position.z);
		EngineLoop.Step(Dt);
		Assert.Equal(PowerUpType.BoostFill, rival.CurrentPowerUpType);
		// The rival's bar is filled directly, then the player uses the boost fill with one Space
		// press and drops a forced mine with another; only the player's power-up source records
		// pickUp, boostFull and mine, in that order.
		rival.CarComponent.BoostBar = 1;
		Input.SetKey(KeyCode.Space, true);
		EngineLoop.Step(Dt);
		Input.SetKey(KeyCode.Space, false);
		EngineLoop.Step(Dt);
		player.PowerUpMgr.ForceAcquirePowerUp(PowerUpType.Mine);
		Input.SetKey(KeyCode.Space, true);
		EngineLoop.Run(0.1f, Dt);
		Assert.Equal(new[] { defaults.pickUpSound, defaults.boostFullSound, defaults.minePowerUpSound },
			Sources(player)[PowerUp].oneShots.Select(shot => shot.Key));
		Assert.Empty(Sources(rival)[PowerUp].oneShots);
	}

	[Fact]
	public void DebugOverlayTogglesTheOptionListOnF1AndHonoursCtrlAndShift()
	{
		StartRace();
		DebugInfoManager debug = (DebugInfoManager)UnityEngine.Object.FindObjectOfType(typeof(DebugInfoManager));
		int triggered = 0;
		// Registers F2 with both modifier flags set, so the option listing shows it as Ctrl +
		// Shift + F2.
		debug.RegisterDebugInfoOption(KeyCode.F2, true, true, "Test", option => triggered++);
		// Each press holds the keys for one step and releases them on the next, so the overlay
		// sees a separate key-down each time.
		Action<KeyCode[]> press = keys =>
		{
			Hold(true, keys);
			EngineLoop.Step(Dt);
			Hold(false, keys);
			EngineLoop.Step(Dt);
		};
		press(new[] { KeyCode.F1 });
		// One more step before TextLines is read, so the overlay has drawn its toggled state.
		EngineLoop.Step(Dt);
		Assert.Equal(new[] { "F1 - Show list of options", "Ctrl + Shift + F2 - Test" }, DrawHelper.TextLines);
		press(new[] { KeyCode.F1 });
		EngineLoop.Step(Dt);
		Assert.Empty(DrawHelper.TextLines);

		// F2 alone and Ctrl+F2 trigger nothing; RightControl with LeftShift does, so either
		// Control key counts, as long as Shift is also held.
		press(new[] { KeyCode.F2 });
		press(new[] { KeyCode.LeftControl, KeyCode.F2 });
		Assert.Equal(0, triggered);
		press(new[] { KeyCode.RightControl, KeyCode.LeftShift, KeyCode.F2 });
		Assert.Equal(1, triggered);
	}

	[Fact]
	public void ReplayCamerasFollowThePlayerFromNodeToNodeAndPhotoModeSwapsToTheFreeCamera()
	{
		LogicPlayer player = StartRace().GetLocalPlayer();
		ReplayCameraManager replay = (ReplayCameraManager)UnityEngine.Object.FindObjectOfType(typeof(ReplayCameraManager));
		CameraManager cameras = (CameraManager)UnityEngine.Object.FindObjectOfType(typeof(CameraManager));
		GameObject game = cameras.GetPlayerGameCameraObj(0);
		TrackNode[] nodes = UnityEngine.Object.FindObjectsOfType(typeof(TrackNode)).Cast<TrackNode>().ToArray();
		// With replay cameras on, the game camera is off and the active replay camera depends on
		// where the player is: at z 100 it is the first node's camera, and at z 300, after two
		// steps, the second node's.
		replay.EnableReplayCameras();
		player.transform.position = new Vector3(0, 0, 100);
		EngineLoop.Step(Dt);
		GameObject first = nodes[0].replayCamera.gameObject, second = nodes[1].replayCamera.gameObject;
		Assert.True(first.activeSelf && !second.activeSelf && !game.activeSelf);
		player.transform.position = new Vector3(0, 0, 300);
		EngineLoop.Step(Dt);
		EngineLoop.Step(Dt);
		Assert.True(!first.activeSelf && second.activeSelf);
		Vector3 toPlayer = (player.transform.position - second.transform.position).normalized;
		// A dot product near 1 between the camera's forward direction and the direction to the
		// player means the camera is aimed at the player.
		Assert.InRange(Vector3.Dot(second.transform.forward, toPlayer), 0.999f, 1.001f);

		// Photo mode swaps the replay camera for the free camera, placed at the first third-person
		// camera's position. Leaving photo mode brings the replay camera back, and turning replays
		// off restores the game camera.
		replay.EnablePhotoCamera();
		FreeCamera free = (FreeCamera)UnityEngine.Object.FindObjectOfType(typeof(FreeCamera));
		Assert.True(replay.InPhotoMode && free.gameObject.activeSelf && !second.activeSelf);
		Assert.Equal(cameras.ThirdPersonCameras[0].transform.position, free.transform.position);
		replay.DisablePhotoCamera();
		Assert.True(!free.gameObject.activeSelf && second.activeSelf);
		replay.DisableReplayCameras();
		Assert.True(!second.activeSelf && game.activeSelf);
	}

	[Fact]
	public void AStatsRunNotesMinusOneForASpeedNotReachedInTheTimeLimit()
	{
		GameSetupInfo setup = GameSetupInfo.Instance;
		setup.GenerateStatsGatheringSetupInfo();
		// Only the variable at index 1 is kept, with the single value 3.0, so the stats run is one
		// race.
		StatsGatheringInfo.Variable drag = setup.StatsGatheringSetupInfo.variables[1];
		drag.values = new[] { 3.0f };
		setup.StatsGatheringSetupInfo.variables = new[] { drag };
		Load(setup.LevelName);
		// The extra second over the run's maximum time gives the level room to return to the menu
		// after the run ends.
		RunUntil(() => Application.loadedLevelName == RaceManager.MenuLevelName, RaceManager.StatsMaxRunTime + 1);
		string folder = Path.GetDirectoryName(StatsGatheringResults.GetFilePath("Stats"));
		// The newest results file for the Jeep, by last write time, is the one this run just
		// wrote.
		string file = Directory.GetFiles(folder, "Stats_Jeep_*.csv").OrderBy(File.GetLastWriteTimeUtc).Last();
		// Reaches 100 km/h, not 150 in a minute.
		string[] row = File.ReadAllLines(file)[1].Split(',');
		// Row 0 is the header; in the first data row the variable is written with three decimals
		// and the next column is a positive number, then two -1.000 entries and an empty last
		// field.
		Assert.True(row[0] == "3.000" && float.Parse(row[1], CultureInfo.InvariantCulture) > 0);
		Assert.Equal(new[] { "-1.000", "-1.000", "" }, row.Skip(2));
	}

	static void Confirm(InGameTutorialManager tutorial, InGameTutorialState next)
	{
		// Return is held for one step and released on the next, so it counts as one press before
		// the state is checked.
		Input.SetKey(KeyCode.Return, true);
		EngineLoop.Step(Dt);
		Input.SetKey(KeyCode.Return, false);
		EngineLoop.Step(Dt);
		Assert.Equal(next, tutorial.State);
	}

	[Fact]
	public void TheTutorialRunsFromWelcomeToGoodByeDrivenByTheControlsAndSendsAStallingPlayerBack()
	{
		GameSetupInfo setup = GameSetupInfo.Instance;
		setup.GenerateTutorialSetupInfo();
		RaceManager race = Load("babyroom3");
		InGameTutorialManager tutorial = (InGameTutorialManager)UnityEngine.Object.FindObjectOfType(typeof(InGameTutorialManager));
		InGameTutorialScreen screen = race.tutorialScreen;
		Car car = race.GetLocalPlayer().CarComponent;
		// The welcome screen is shown with time paused.
		Assert.True(screen.gameObject.activeSelf && Time.timeScale == 0);
		Assert.Equal(Localization.instance.Get("Tutorial_Welcome_Title"), screen.TitleText);
		Confirm(tutorial, InGameTutorialState.ThrottleBrake);
		Assert.True(screen.arrowsPic.enabled && screen.rightTriggerPic.enabled && !screen.buttonAPic.enabled);
		// The first confirm on Steer keeps the state but hides the screen and resumes time, with
		// the steer message on the HUD.
		Confirm(tutorial, InGameTutorialState.Steer);
		Confirm(tutorial, InGameTutorialState.Steer);
		Assert.True(!screen.gameObject.activeSelf && Time.timeScale == 1);
		Assert.Equal(Localization.instance.Get("Tutorial_Steer_HUD_Message"), race.hudMessageLabel.text);

		// 15 s below 50 km/h send the player back to the welcome screen.
		EngineLoop.Run(15.1f, Dt);
		Assert.Equal(InGameTutorialState.Welcome, tutorial.State);
		Confirm(tutorial, InGameTutorialState.ThrottleBrake);
		Confirm(tutorial, InGameTutorialState.Steer);
		Confirm(tutorial, InGameTutorialState.Steer);

		Input.SetKey(KeyCode.UpArrow, true);
		// Progress past halfway still leaves the player on Steer; the state moves to Drift only
		// once the progress finishes.
		RunUntil(() => race.tutorialProgressBar.sliderValue > 0.5f, 30);
		Assert.Equal(InGameTutorialState.Steer, tutorial.State);
		RunUntil(() => tutorial.State == InGameTutorialState.Drift, 30);
		// Confirming Drift dismisses its screen; drifting then moves the state to BoostBar within
		// 3 s.
		Confirm(tutorial, InGameTutorialState.Drift);
		Hold(true, KeyCode.LeftControl, KeyCode.RightArrow);
		RunUntil(() => tutorial.State == InGameTutorialState.BoostBar, 3);
		Hold(false, KeyCode.LeftControl, KeyCode.RightArrow);
		// Confirming the boost-bar screen fills the bar, so the boost step can be completed by
		// holding Shift.
		Confirm(tutorial, InGameTutorialState.Boost);
		Assert.Equal(1, car.BoostBar);
		Confirm(tutorial, InGameTutorialState.Boost);
		Input.SetKey(KeyCode.LeftShift, true);
		RunUntil(() => tutorial.State == InGameTutorialState.PowerUpsAcquire, 4);
		Input.SetKey(KeyCode.LeftShift, false);

		// Put back on the first straight, the car drives into the row of pick-ups ahead.
		Confirm(tutorial, InGameTutorialState.PowerUpsAcquire);
		RunUntil(() => tutorial.State == InGameTutorialState.PowerUpsInfo1, 2);
		Confirm(tutorial, InGameTutorialState.PowerUpsInfo2);
		Confirm(tutorial, InGameTutorialState.PowerUpsUse);
		Confirm(tutorial, InGameTutorialState.PowerUpsUse);
		Input.SetKey(KeyCode.Space, true);
		RunUntil(() => tutorial.State == InGameTutorialState.GoodBye, 2);
		Input.SetKey(KeyCode.Space, false);

		// The pad's A button confirms too.
		Input.SetButton(NGUIBaseScreen.AButtonName, true);
		EngineLoop.Step(Dt);
		Assert.Equal(RaceManager.MenuLevelName, Application.loadedLevelName);
		Assert.True(UserInfo.Load(0).CareerProgress.InGameTutorialPlayed);
		Assert.True(SteamSDK.Instance.API.GetAchievement("Tutorial"));
	}

	static bool Unlocked(AchievementType type)
	{
		// The enum's name is used as the achievement key.
		return SteamSDK.Instance.API.GetAchievement(type.ToString());
	}

	/// <summary>
	/// Round the loop and over the line, ahead of the AI car.
	/// </summary>
	static void WinTheRace(LogicPlayer player)
	{
		// Steps through every node once, one step each, ending where i equals the length and wraps
		// to node 0; with four nodes that is nodes 1, 2, 3 and then 0.
		for (int i = 1; i <= RaceLevel.NodePositions.Length; i++)
		{
			player.transform.position = RaceLevel.NodePositions[i % RaceLevel.NodePositions.Length] + new Vector3(0, 0, 10);
			EngineLoop.Step(Dt);
		}
		Assert.Equal(RaceManager.MenuLevelName, Application.loadedLevelName);
	}

	[Fact]
	public void EachAchievementUnlocksOnItsRuleAndNotOtherwise()
	{
		// First while drifting, then while boosting and drifting, then without drifting.
		foreach (bool boost in new[] { false, true })
		{
			// Each pass is a new race: the car drives for 2 s with a full bar and holds a drift to
			// the finish, holding boost only on the second pass. Unlocks persist across races, so
			// Winner stays set while WinLikeABoss appears only with boost.
			Car car = StartRace().GetLocalPlayer().CarComponent;
			Input.SetKey(KeyCode.UpArrow, true);
			EngineLoop.Run(2, Dt);
			car.BoostBar = 1;
			Hold(true, KeyCode.LeftControl, KeyCode.RightArrow);
			Input.SetKey(KeyCode.LeftShift, boost);
			WinTheRace(car.logicPlayer);
			Assert.True(Unlocked(AchievementType.Winner) && boost == Unlocked(AchievementType.WinLikeABoss));
			Assert.False(Unlocked(AchievementType.SteadyDriver) || Unlocked(AchievementType.Tutorial) || Unlocked(AchievementType.LongDrift));
		}
		Hold(false, KeyCode.UpArrow, KeyCode.LeftControl, KeyCode.RightArrow, KeyCode.LeftShift);
		// The third race is won with nothing held at all, and that race unlocks SteadyDriver.
		WinTheRace(StartRace().GetLocalPlayer());
		Assert.True(Unlocked(AchievementType.SteadyDriver));

		GameSetupInfo setup = GameSetupInfo.Instance;
		UserStats stats = setup.User.Stats;
		// Each stat is set one below its threshold: a 499 longest drift, 42194 drifted and spent
		// money plus the current main currency at 499999. The later changes move each one onto
		// 500, 42195 and 500000.
		stats.longestDrift = 499;
		stats.distanceDrifted = 42194;
		stats.totalMoneySpent = 499999 - setup.User.CareerProgress.MainCurrency;
		// Checked on each way back to the menu, a race left through the menu too.
		Load("test_track").GoBackToMenu(RaceFinishReason.QuitThroughMenu);
		Assert.False(Unlocked(AchievementType.LongDrift) || Unlocked(AchievementType.MarathonDrifter) || Unlocked(AchievementType.Millionaire));
		stats.longestDrift = 500;
		Load("test_track").GoBackToMenu(RaceFinishReason.QuitThroughMenu);
		Assert.True(Unlocked(AchievementType.LongDrift) && !Unlocked(AchievementType.MarathonDrifter));
		stats.distanceDrifted = 42195;
		stats.totalMoneySpent++;
		Load("test_track").GoBackToMenu(RaceFinishReason.QuitThroughMenu);
		Assert.True(Unlocked(AchievementType.MarathonDrifter) && Unlocked(AchievementType.Millionaire));

		// One car owned, fully upgraded, is not the whole collection; a garage loaded with
		// every car is, once each car has all its upgrades.
		GarageInfo garage = setup.User.Garage;
		// Fully upgrading the one owned car is not enough for the collection achievement.
		Array.Fill(garage.GetOwnedCarInfo(0).upgradeLevels, 1);
		AchievementsManager.Instance.UpgradePurchased(setup);
		Assert.False(Unlocked(AchievementType.ObsesiveCollector));
		byte[] saved;
		// The garage is overwritten with EveryCar's data, in which every car is owned but the last
		// has no upgrades, so the achievement still waits until that car is filled too.
		new BinarySerializer().SaveToMemory(new EveryCar(), out saved);
		BinaryDeserializer.LoadFromStream(garage, new MemoryStream(saved));
		AchievementsManager.Instance.UpgradePurchased(setup);
		Assert.False(Unlocked(AchievementType.ObsesiveCollector));
		Array.Fill(garage.GetOwnedCarInfo(garage.NumVehiclesOwned - 1).upgradeLevels, 1);
		AchievementsManager.Instance.UpgradePurchased(setup);
		Assert.True(Unlocked(AchievementType.ObsesiveCollector));
	}

	/// <summary>
	/// A saved garage with every car of the table, all but the last fully upgraded.
	/// </summary>
	class EveryCar : ISerializable
	{
		/// <summary>
		/// Writes numCars and then one cars[i] entry per vehicle name; with three names, cars 0 and
		/// 1 get upgrade levels of 1 and car 2 gets 0.
		/// </summary>
		public void Serialize(IBasicSerializer serializer, string attribName)
		{
			IList<string> names = GameDatabase.Instance.Vehicles.VehicleNames;
			serializer.StartObject(attribName);
			serializer.Serialize("numCars", names.Count);
			for (int i = 0; i < names.Count; i++)
			{
				GarageInfo.CarInfo car = new GarageInfo.CarInfo(names[i]);
				Array.Fill(car.upgradeLevels, i + 1 < names.Count ? 1 : 0);
				serializer.Serialize("cars[" + i + "]", car);
			}
			serializer.EndObject(attribName);
		}

		public bool Deserialize(IBasicDeserializer deserializer)
		{
			return false;
		}
	}
}
