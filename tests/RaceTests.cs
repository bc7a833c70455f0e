using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
	const float Dt = 0.02f;

	/// <summary>
	/// A quick race on test_track: the keyboard player in a Jeep against one AI car, over one lap.
	/// </summary>
	static RaceManager StartRace()
	{
		GameSetupInfo setup = GameSetupInfo.Instance;
		setup.GenerateDefaultSetupInfo();
		setup.LevelName = "test_track";
		setup.Players[0].InputType = InputType.Keyboard;
		RaceLevel.Register();
		Application.LoadLevel("test_track");
		EngineLoop.Step(Dt);
		return (RaceManager)Object.FindObjectOfType(typeof(RaceManager));
	}

	/// <summary>
	/// Seconds of full throttle from standing until each speed (km/h) is reached; -1 for one never reached in a minute.
	/// </summary>
	static float[] TimesTo(Car car, params float[] speedsKmh)
	{
		float[] times = new float[speedsKmh.Length];
		int next = 0;
		Input.SetKey(KeyCode.UpArrow, true);
		for (float t = 0; t < 60 && next < times.Length; t += Dt)
		{
			EngineLoop.Step(Dt);
			while (next < times.Length && car.groundSpeed >= Utils.KmhToMs(speedsKmh[next]))
			{
				times[next++] = t + Dt;
			}
		}
		for (; next < times.Length; next++)
		{
			times[next] = -1;
		}
		Input.SetKey(KeyCode.UpArrow, false);
		return times;
	}

	[Fact]
	public void ThrottleSpeedsUpRevsAndShiftsUpBrakingSlowsAndEachCarKeepsItsOwnProgress()
	{
		RaceManager race = StartRace();
		LogicPlayer player = race.GetLocalPlayer(), rival = race.GetLogicPlayer(1);
		Car car = player.CarComponent;
		int shiftsUp = 0;
		car.gearbox.GearShiftedUp += gearbox => shiftsUp++;
		float start = player.RaceProgress, rivalStart = rival.RaceProgress;

		float to200 = TimesTo(car, 200)[0];
		Assert.InRange(to200, 5, 40);
		Assert.True(car.engine.rpm > car.engine.minEngineRPM && car.gearbox.currentGear > 2 && shiftsUp == car.gearbox.currentGear - 1);
		Assert.True(player.RaceProgress > start + 0.2f);
		Assert.Equal(rivalStart, rival.RaceProgress);

		float speed = car.groundSpeed;
		Input.SetKey(KeyCode.DownArrow, true);
		EngineLoop.Run(1, Dt);
		Assert.True(car.groundSpeed < speed - 5);
	}

	[Fact]
	public void DriftingFillsTheBoostBarRaisingBoostBarFullOnceAndBoostingDrainsItAndSpeedsTheCar()
	{
		Car car = StartRace().GetLocalPlayer().CarComponent;
		int full = 0;
		car.BoostBarFull += c => full++;
		Input.SetKey(KeyCode.UpArrow, true);
		EngineLoop.Run(3, Dt);
		Input.SetKey(KeyCode.LeftControl, true);
		Input.SetKey(KeyCode.RightArrow, true);
		EngineLoop.Run(1, Dt);
		Assert.True(car.drifting && car.BoostBar > 0 && car.BoostBar < 1);
		EngineLoop.Run(5, Dt);
		Assert.Equal(1, car.BoostBar);
		Assert.Equal(1, full);

		Input.SetKey(KeyCode.LeftControl, false);
		Input.SetKey(KeyCode.RightArrow, false);
		EngineLoop.Run(1, Dt);
		float speed = car.groundSpeed;
		EngineLoop.Run(1, Dt);
		float gainWithoutBoost = car.groundSpeed - speed;
		Input.SetKey(KeyCode.LeftShift, true);
		speed = car.groundSpeed;
		EngineLoop.Run(1, Dt);
		Assert.True(car.boosting && car.BoostBar < 1);
		Assert.True(car.groundSpeed - speed > gainWithoutBoost + 2);
	}

	[Fact]
	public void PlayersAreSortedByProgressInLapsAndFinishingFillsTheResultsAndGoesBackToTheMenu()
	{
		Application.RegisterLevel(RaceManager.MenuLevelName, () => { });
		RaceManager race = StartRace();
		LogicPlayer player = race.GetLocalPlayer(), rival = race.GetLogicPlayer(1);
		Track track = (Track)Object.FindObjectOfType(typeof(Track));
		Assert.True(player.RaceProgress < 0 && rival.RaceProgress < 0);

		player.transform.position = new Vector3(1, 0, 200);
		EngineLoop.Step(Dt);
		Assert.Equal(200 / track.TrackLength, player.RaceProgress, 3);
		Assert.Equal(new List<LogicPlayer> { player, rival }, race.PlayersSortedByPos);
		rival.transform.position = new Vector3(0, 0, 300);
		EngineLoop.Step(Dt);
		Assert.Same(rival, race.PlayersSortedByPos[0]);

		// Round the loop and over the line.
		for (int i = 1; i <= RaceLevel.NodePositions.Length; i++)
		{
			player.transform.position = RaceLevel.NodePositions[i % RaceLevel.NodePositions.Length] + new Vector3(0, 0, 10);
			EngineLoop.Step(Dt);
		}
		Assert.Equal(RaceManager.MenuLevelName, Application.loadedLevelName);
		RaceResultsInfo results = GameSetupInfo.Instance.Results;
		Assert.Equal(RaceFinishReason.Finished, results.FinishReason);
		Assert.Equal(new[] { 0, 1 }, results.FinishingPositions);
		Assert.Equal(1, results.PlayerScore);
		Assert.True(results.PlayerTime > 0 && results.RaceStats.fastestLap > 0 && results.RaceStats.fastestLap <= results.PlayerTime);
	}

	[Fact]
	public void TrackNodesAreLinkedBothWaysAndFaceTheBisectorOfTheirNeighbours()
	{
		StartRace();
		TrackNode[] nodes = ((Track)Object.FindObjectOfType(typeof(Track))).GetComponentsInChildren<TrackNode>(true);
		Assert.Equal(RaceLevel.NodePositions.Length, nodes.Length);
		// The nodes are aimed from both neighbours, so a missing prev link would show in the facing.
		for (int i = 0; i < nodes.Length; i++)
		{
			Vector3 prev = nodes[(i + nodes.Length - 1) % nodes.Length].transform.position;
			Vector3 position = nodes[i].transform.position;
			Assert.Same(nodes[(i + 1) % nodes.Length], nodes[i].next);
			Vector3 bisector = (position - prev).normalized + (nodes[i].next.transform.position - position).normalized;
			Assert.InRange(Vector3.Dot(nodes[i].transform.forward, bisector.normalized), 0.9999f, 1.0001f);
		}
	}

	static StatsGatheringInfo.Variable Variable(string name, params float[] values)
	{
		StatsGatheringInfo.Variable variable = new StatsGatheringInfo.Variable();
		variable.name = name;
		variable.values = values;
		return variable;
	}

	[Fact]
	public void StatsGatheringAppliesEachVariableToACarAndSavesAHeaderAndOneRowPerCombination()
	{
		Car car = StartRace().GetLocalPlayer().CarComponent;
		StatsGatheringInfo info = new StatsGatheringInfo();
		info.car = "Jeep";
		info.variables = new[] { Variable("EngineTorque", 1, 1.5f), Variable("DragZ", 1, 1.3f), Variable("GearRatio2", 2.4f), Variable("DifferentialRatio", 3.2f) };
		StatsGatheringResults stats = new StatsGatheringResults(info);
		List<float[]> times = new List<float[]>();
		while (!stats.Finished)
		{
			float[] values = stats.CurrentVariableValues;
			stats.ApplyVariableValues(car);
			Assert.Equal(values, new[] { car.engine.torqueMultiplier, car.dragMultiplier.z, car.gearbox.gearRatios[1], car.gearbox.differentialRatio });
			car.transform.position = new Vector3(0, 0, -6);
			car.ResetCar();
			times.Add(TimesTo(car, 100, 150, 200));
			stats.SetResultsForCurrentIndex(times[times.Count - 1]);
		}
		// More torque is quicker; more drag is slower at the top.
		Assert.True(times[1][0] < times[0][0] && times[2][2] > times[0][2]);

		stats.SaveToFile("RaceTests");
		string[] lines = File.ReadAllLines(StatsGatheringResults.GetFilePath("RaceTests"));
		Assert.Equal("EngineTorque,DragZ,GearRatio2,DifferentialRatio,0-100 Kmh,0-150 Kmh,0-200 Kmh,", lines[0]);
		Assert.Equal(5, lines.Length);
		Assert.StartsWith("1.500,1.000,2.400,3.200,", lines[2]);
	}
}
