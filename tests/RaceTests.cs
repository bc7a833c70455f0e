/*
 * Runs whole-scene tests of the racing game: each test loads test_track, either through StartRace
 * or by way of the menu, then feeds simulated keys, axes and buttons through Input. It advances
 * time with EngineLoop.Step or Run at fixed Dt steps and checks car physics, race order, results
 * and saved stats. GameTest clears the engine loop and turns Steam on before every test. Setup
 * info must be filled and levels registered before LoadLevel, and one Step must run before objects
 * such as RaceManager are looked up.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
	/// <summary>
	/// Fixed step in seconds; 50 steps make one simulated second, and the loops add Dt to their
	/// clocks per step.
	/// </summary>
	const float Dt = 0.02f;

	/// <summary>
	/// A quick race of two cars on test_track over one lap: the setup's player at index local drives
	/// with the given input, the other is AI.
	/// </summary>
	internal static RaceManager StartRace(InputType input = InputType.Keyboard, int local = 0)
	{
		GameSetupInfo setup = GameSetupInfo.Instance;
		// Defaults come first so the assignments below override them.
		setup.GenerateDefaultSetupInfo();
		setup.LevelName = "test_track";
		setup.Players[0].InputType = InputType.AI;
		// When local is 0, this overwrites the AI set just above, so the setup's first player
		// drives.
		setup.Players[local].InputType = input;
		RaceLevel.Register();
		Application.LoadLevel("test_track");
		// One step lets the loaded scene build its objects before FindObjectOfType looks for them.
		EngineLoop.Step(Dt);
		return (RaceManager)Object.FindObjectOfType(typeof(RaceManager));
	}

	[Fact]
	public void ThrottleSpeedsUpRevsAndShiftsUpBrakingSlowsAndEachCarKeepsItsOwnProgress()
	{
		RaceManager race = StartRace();
		LogicPlayer player = race.GetLocalPlayer(), rival = race.GetLogicPlayer(1);
		Car car = player.CarComponent;
		int shiftsUp = 0;
		// Counting up-shifts lets the check below compare them with the gear: reaching gear 4 from
		// gear 1 takes exactly 3.
		car.gearbox.GearShiftedUp += gearbox => shiftsUp++;
		float start = player.RaceProgress, rivalStart = rival.RaceProgress;

		Input.SetKey(KeyCode.UpArrow, true);
		float time = 0;
		// Stops at 200 km/h or after 60 simulated seconds, so time ends as the time taken, capped
		// at the limit.
		for (; time < 60 && car.groundSpeed < Utils.KmhToMs(200); time += Dt)
		{
			EngineLoop.Step(Dt);
		}
		Input.SetKey(KeyCode.UpArrow, false);
		Assert.InRange(time, 5, 40);
		Assert.True(car.engine.rpm > car.engine.minEngineRPM && car.gearbox.currentGear > 2 && shiftsUp == car.gearbox.currentGear - 1);
		Assert.True(player.RaceProgress > start + 0.2f);
		// Must be exactly unchanged, showing that progress is kept per car and not shared.
		Assert.Equal(rivalStart, rival.RaceProgress);

		float speed = car.groundSpeed;
		Input.SetKey(KeyCode.DownArrow, true);
		// A second of braking must take off more than 5 m/s.
		EngineLoop.Run(1, Dt);
		Assert.True(car.groundSpeed < speed - 5);
	}

	[Fact]
	public void DriftingFillsTheBoostBarRaisingBoostBarFullOnceAndBoostingDrainsItAndSpeedsTheCar()
	{
		// Driven with the first controller's axes and buttons.
		Car car = StartRace(InputType.Controller1).GetLocalPlayer().CarComponent;
		// BoostBarFull must fire once on filling, not again on each step the bar stays full.
		int full = 0;
		car.BoostBarFull += c => full++;
		Input.SetAxis("Vertical1", 1);
		// Three seconds of throttle give speed before the drift.
		EngineLoop.Run(3, Dt);
		Input.SetButton("Drift1", true);
		Input.SetAxis("Horizontal1", 1);
		EngineLoop.Run(1, Dt);
		// After one second the bar is partly filled; after five more it is capped at exactly 1.
		Assert.True(car.drifting && car.BoostBar > 0 && car.BoostBar < 1);
		EngineLoop.Run(5, Dt);
		Assert.Equal(1, car.BoostBar);
		Assert.Equal(1, full);

		Input.SetButton("Drift1", false);
		Input.SetAxis("Horizontal1", 0);
		EngineLoop.Run(1, Dt);
		float speed = car.groundSpeed;
		EngineLoop.Run(1, Dt);
		// Speed gained in one second on throttle alone, the baseline for the boost check.
		float gainWithoutBoost = car.groundSpeed - speed;
		Input.SetButton("Boost1", true);
		speed = car.groundSpeed;
		EngineLoop.Run(1, Dt);
		Assert.True(car.boosting && car.BoostBar < 1);
		// Boost must add more than 2 m/s beyond that baseline in the same second.
		Assert.True(car.groundSpeed - speed > gainWithoutBoost + 2);
	}

	[Fact]
	public void AnExplosionTakesTheControlsWhileItsSpinFadesAndResetCarClearsItsEffects()
	{
		Car car = StartRace().GetLocalPlayer().CarComponent;
		Vector3 forward = car.transform.forward;
		Input.SetKey(KeyCode.UpArrow, true);
		// A spin of a radian a second, for a second and then fading out over the next.
		car.AffectedByExplosion(Vector3.zero, new Vector3(0, 1, 0), 2, 1);
		// Even with the throttle held, the car stays at zero speed while the explosion holds the
		// controls.
		EngineLoop.Run(1.9f, Dt);
		Assert.Equal(0, car.groundSpeed);
		// 1.5 radians: about 86 degrees.
		Assert.InRange(Vector3.Dot(forward, car.transform.forward), -0.03f, 0.17f);
		// This brings the total to 2.1 s, past the two-second spin and fade, so the throttle works
		// again.
		EngineLoop.Run(0.2f, Dt);
		Assert.True(car.groundSpeed > 0);

		car.SetSlipperyWheels(0, 10);
		car.AffectedByExplosion(Vector3.zero, Vector3.zero, 10, 5);
		// Without the reset, the new ten-second explosion would keep the speed at zero through the
		// next 0.2 s.
		car.ResetCar();
		Assert.Equal(0, car.groundSpeed);
		EngineLoop.Run(0.2f, Dt);
		Assert.True(car.groundSpeed > 1);
	}

	[Fact]
	public void PlayersAreSortedByProgressInLapsAndFinishingFillsTheResultsAndGoesBackToTheMenu()
	{
		// The local player is the second of the setup, in its own colour.
		MenuLevel.Register();
		RaceManager race = StartRace(InputType.Keyboard, 1);
		LogicPlayer player = race.GetLocalPlayer(), rival = race.GetLogicPlayer(0);
		GameSetupInfo setup = GameSetupInfo.Instance;
		UserInfo user = setup.User;
		Assert.Same(player, race.GetLogicPlayer(1));
		Assert.Equal(setup.Players[1].VehicleInfo.VehicleColor, player.GetComponentInChildren<Renderer>().material.color);
		Assert.Equal(setup.Players[0].VehicleInfo.VehicleColor, rival.GetComponentInChildren<Renderer>().material.color);
		Track track = (Track)Object.FindObjectOfType(typeof(Track));
		// Before a car reaches the start line, its progress is negative.
		Assert.True(player.RaceProgress < 0 && rival.RaceProgress < 0);

		player.transform.position = new Vector3(1, 0, 200);
		EngineLoop.Step(Dt);
		// Progress is the distance along the track over its length, checked to 3 decimals.
		Assert.Equal(200 / track.TrackLength, player.RaceProgress, 3);
		// The player leads while the rival's progress is still negative.
		Assert.Equal(new List<LogicPlayer> { player, rival }, race.PlayersSortedByPos);
		rival.transform.position = new Vector3(0, 0, 300);
		EngineLoop.Step(Dt);
		Assert.Same(rival, race.PlayersSortedByPos[0]);

		// Round the loop and over the line.
		for (int i = 1; i <= RaceLevel.NodePositions.Length; i++)
		{
			// i runs from 1 to Length and i % Length wraps the last step to node 0, so the player
			// visits each node and then passes the first one again.
			player.transform.position = RaceLevel.NodePositions[i % RaceLevel.NodePositions.Length] + new Vector3(0, 0, 10);
			EngineLoop.Step(Dt);
		}
		Assert.Equal(RaceManager.MenuLevelName, Application.loadedLevelName);
		RaceResultsInfo results = GameSetupInfo.Instance.Results;
		Assert.Equal(RaceFinishReason.Finished, results.FinishReason);
		// The local player's position comes first; the user's stats took the race.
		Assert.Equal(new[] { 0, 1 }, results.FinishingPositions);
		Assert.Equal(1, results.PlayerScore);
		// In a one-lap race, the fastest lap cannot exceed the total time.
		Assert.True(results.PlayerTime > 0 && results.RaceStats.fastestLap > 0 && results.RaceStats.fastestLap <= results.PlayerTime);
		Assert.Equal(results.PlayerTime, user.Stats.timeRaced);
	}

	[Fact]
	public void TrackNodesAreLinkedBothWaysAndFaceTheBisectorOfTheirNeighbours()
	{
		StartRace();
		// Passing true includes inactive nodes in the count.
		TrackNode[] nodes = ((Track)Object.FindObjectOfType(typeof(Track))).GetComponentsInChildren<TrackNode>(true);
		Assert.Equal(RaceLevel.NodePositions.Length, nodes.Length);
		// The nodes are aimed from both neighbours, so a missing prev link would show in the facing.
		for (int i = 0; i < nodes.Length; i++)
		{
			// Adding Length keeps the left operand of % non-negative; for example, with 8 nodes, i
			// = 0 gives index 7.
			Vector3 prev = nodes[(i + nodes.Length - 1) % nodes.Length].transform.position;
			Vector3 position = nodes[i].transform.position;
			Assert.Same(nodes[(i + 1) % nodes.Length], nodes[i].next);
			// The sum of the incoming and outgoing unit directions points along their bisector.
			Vector3 bisector = (position - prev).normalized + (nodes[i].next.transform.position - position).normalized;
			Assert.InRange(Vector3.Dot(nodes[i].transform.forward, bisector.normalized), 0.9999f, 1.0001f);
		}
	}

	[Fact]
	public void StatsGatheringTimesTheCarForEveryCombinationOfTheVariablesAndSavesOneRowEach()
	{
		// stats.txt: the Jeep with EngineTorque 300, 400 and DragZ 0.3, 0.5. Started from the menu,
		// which has loaded the profile.
		RaceLevel.Register();
		MenuLevel.Register();
		Application.LoadLevel(MenuLevel.Name);
		EngineLoop.Step(Dt);
		GameSetupInfo.Instance.GenerateStatsGatheringSetupInfo();
		// Money is recorded before the run to show that stats gathering pays nothing.
		int money = GameSetupInfo.Instance.User.CareerProgress.MainCurrency;
		Application.LoadLevel(GameSetupInfo.Instance.LevelName);
		Car car = ((RaceManager)Object.FindObjectOfType(typeof(RaceManager))).GetLogicPlayer(0).CarComponent;
		// Allows up to 20000 steps, 400 simulated seconds, for every combination to run and return
		// to the menu.
		for (int i = 0; i < 20000 && Application.loadedLevelName != MenuLevel.Name; i++)
		{
			EngineLoop.Step(Dt);
		}
		Assert.Equal(MenuLevel.Name, Application.loadedLevelName);
		// The car is left with the last combination that ran.
		Assert.True(car.name == "Jeep(Clone)" && car.engine.torqueMultiplier == 400 && car.dragMultiplier.z == 0.5f);
		// The menu shows no race results for a stats run, which pays the user nothing and posts no lap.
		EngineLoop.Step(Dt);
		Assert.Equal(ScreenType.InitialScreen, ((MenuManager)Object.FindObjectOfType(typeof(MenuManager))).CurrentScreenType);
		Assert.Equal(money, GameSetupInfo.Instance.User.CareerProgress.MainCurrency);
		Assert.Null(SteamSDK.Instance.API.Leaderboards.GetScores(NGUITrackLeaderboardScreen.LeaderboardName("test_track")));

		string folder = Path.GetDirectoryName(StatsGatheringResults.GetFilePath("Stats"));
		string[] lines = File.ReadAllLines(Directory.GetFiles(folder, "Stats_Jeep_*.csv")[0]);
		Assert.Equal("EngineTorque,DragZ,0-100 Kmh,0-150 Kmh,0-200 Kmh,", lines[0]);
		// The first variable varies fastest; the 14 characters cover two three-decimal values with
		// their commas.
		Assert.Equal(new[] { "300.000,0.300,", "400.000,0.300,", "300.000,0.500,", "400.000,0.500," }, lines.Skip(1).Select(line => line.Substring(0, 14)));
		// The trailing comma is trimmed so that Split yields no empty field; columns 2 to 4 hold
		// the times to 100, 150 and 200 km/h.
		float[][] rows = lines.Skip(1).Select(line => line.TrimEnd(',').Split(',').Select(value => float.Parse(value, CultureInfo.InvariantCulture)).ToArray()).ToArray();
		// More torque is quicker; more drag is slower at the top; every speed is reached, in order.
		Assert.True(rows[1][2] < rows[0][2] && rows[2][4] > rows[0][4]);
		Assert.All(rows, row => Assert.True(0 < row[2] && row[2] < row[3] && row[3] < row[4]));

		// The gearbox's variables, gears counted from 1.
		StatsGatheringInfo info = new StatsGatheringInfo();
		info.variables = new[] { new StatsGatheringInfo.Variable(), new StatsGatheringInfo.Variable() };
		info.variables[0].name = "GearRatio2";
		info.variables[0].values = new[] { 2.4f };
		info.variables[1].name = "DifferentialRatio";
		info.variables[1].values = new[] { 3.2f };
		new StatsGatheringResults(info).ApplyVariableValues(car);
		// Because gears are counted from 1, GearRatio2 lands at index 1.
		Assert.True(car.gearbox.gearRatios[1] == 2.4f && car.gearbox.differentialRatio == 3.2f);
	}
}
