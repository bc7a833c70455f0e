using UnityEngine;

/// <summary>
/// The target times of a time trial, best first: each is the track's target lap time for every
/// lap, made shorter by the difficulty; each next target allows TargetStep more.
/// </summary>
public class RaceTargetsInfo
{
    public const int NumTargets = 3;
    public const float TargetStep = 0.1f;

    public RaceTargetsInfo()
    {
        TargetTimes = new float[0];
    }

    public float[] TargetTimes { get; private set; }

    public void Clear()
    {
        TargetTimes = new float[0];
    }

    public void GenerateTargetTimesForTimeTrial(GameSetupInfo setupInfo)
    {
        TracksTable.TrackEntry track = GameDatabase.Instance.Tracks[setupInfo.LevelName];

        // Difficulty 0 gives 20% more than the target lap time, 1 gives 10% less
        DifficultyConfig difficulty = setupInfo.DifficultyInfo;
        float factor = Mathf.Lerp(1.2f, 0.9f, Mathf.Clamp01(difficulty.Difficulty)) + difficulty.TargetsOffset;
        float bestTime = track.targetLapTime * setupInfo.NumLaps * factor;
        TargetTimes = new float[NumTargets];
        for (int i = 0; i < NumTargets; ++i)
        {
            TargetTimes[i] = bestTime * (1.0f + TargetStep * i);
        }
    }
}
