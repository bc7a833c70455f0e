using UnityEngine;

/// <summary>
/// A racer: who drives the car on the same object (name, input type), its power-ups,
/// where it is on the track and the stats of its race.
/// </summary>
public class LogicPlayer : MonoBehaviour
{
	private string playerName = string.Empty;
	private InputType inputType = InputType.Keyboard;
	private Car car;
	private PowerUpManager powerUpMgr;
	private Track track;

	private TrackLink currentLink;
	private Vector2 linkUV;
	private int laps;
	private int lapsCompleted;
	private float raceTime;
	private float lapStartTime;
	private bool finishedRace;
	private bool finishedRaceBoostingAndDrifting;

	private float distanceRaced;
	private float distanceDrifted;
	private float currentDrift;
	private float longestDrift;
	private float fastestLap;

	public string Name { get { return playerName; } }
	public InputType InputType { get { return inputType; } }
	public bool IsLocalPlayer { get { return BaseInputController.IsLocalPlayer(inputType); } }
	public bool IsAIPlayer { get { return inputType == InputType.AI; } }
	/// <summary>
	/// Always false: there is no replay recorder.
	/// </summary>
	public bool InReplay { get { return false; } }
	public Car CarComponent { get { return car; } }
	public PowerUpManager PowerUpMgr { get { return powerUpMgr; } }
	public PowerUpType CurrentPowerUpType { get { return powerUpMgr.CurrentPowerUpType; } }
	public TrackLink CurrentLink { get { return currentLink; } }
	/// <summary>
	/// Where the car is on its current link: x across (-1 left edge, 1 right edge), y along (0 at Prev, 1 at Next).
	/// </summary>
	public Vector2 LinkUV { get { return linkUV; } }
	/// <summary>
	/// Laps from the start line: 1.0 is one Track.TrackLength; negative while behind the line at the start.
	/// </summary>
	public float RaceProgress
	{
		get
		{
			if (currentLink == null)
			{
				return 0.0f;
			}
			return laps + (currentLink.StartDistance + linkUV.y * currentLink.Length) / track.TrackLength;
		}
	}
	public bool FinishedRace { get { return finishedRace; } }
	public float RaceTime { get { return raceTime; } }
	public bool FinishedRaceBoostingAndDrifting { get { return finishedRaceBoostingAndDrifting; } }
	public float DistanceRaced { get { return distanceRaced; } }
	public float DistanceDrifted { get { return distanceDrifted; } }
	public float LongestDrift { get { return longestDrift; } }
	/// <summary>
	/// Seconds; 0 until a lap is completed.
	/// </summary>
	public float FastestLap { get { return fastestLap; } }

	void Awake()
	{
		car = GetComponent<Car>();
		track = FindObjectOfType(typeof(Track)) as Track;
		powerUpMgr = new PowerUpManager(this);
	}

	/// <summary>
	/// Takes the player's place in the race setup.
	/// </summary>
	public void Setup(PlayerSetupInfo setupInfo)
	{
		playerName = setupInfo.Name;
		inputType = setupInfo.InputType;
	}

	void Update()
	{
		float dt = Time.deltaTime;
		powerUpMgr.Update();

		if (!finishedRace)
		{
			raceTime += dt;
			float distance = car.groundSpeed * dt;
			distanceRaced += distance;
			if (car.drifting)
			{
				distanceDrifted += distance;
				currentDrift += distance;
				longestDrift = Mathf.Max(longestDrift, currentDrift);
			}
			else
			{
				currentDrift = 0.0f;
			}
		}
		UpdateTrackProgress();
	}

	void UpdateTrackProgress()
	{
		TrackLink link = track.GetLink(transform.position);
		Vector2 uv = link.GetUV(transform.position);
		float along = link.StartDistance + uv.y * link.Length;
		float halfTrack = 0.5f * track.TrackLength;
		if (currentLink == null)
		{
			// Starting behind the line: crossing it starts the first lap.
			laps = (along > halfTrack) ? -1 : 0;
		}
		else
		{
			// Jumping by more than half the track from one frame to the next is crossing the line.
			float previous = currentLink.StartDistance + linkUV.y * currentLink.Length;
			if (previous - along > halfTrack)
			{
				laps++;
				if (laps > lapsCompleted)
				{
					LapCompleted();
				}
			}
			else if (along - previous > halfTrack)
			{
				laps--;
			}
		}
		currentLink = link;
		linkUV = uv;
	}

	void LapCompleted()
	{
		lapsCompleted = laps;
		if (lapsCompleted < 1)
		{
			return;
		}
		float lapTime = raceTime - lapStartTime;
		lapStartTime = raceTime;
		if (fastestLap <= 0.0f || lapTime < fastestLap)
		{
			fastestLap = lapTime;
		}
		if (lapsCompleted >= GameSetupInfo.Instance.NumLaps && !finishedRace)
		{
			finishedRace = true;
			finishedRaceBoostingAndDrifting = car.boosting && car.drifting;
		}
	}

	/// <summary>
	/// After a teleport: the track position is found again from scratch and the drift in progress ends.
	/// </summary>
	public void Reset()
	{
		currentLink = null;
		laps = 0;
		lapsCompleted = 0;
		currentDrift = 0.0f;
		UpdateTrackProgress();
	}
}
