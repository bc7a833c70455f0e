using UnityEngine;

/// <summary>
/// The results of the last race: how it ended, the finishing positions (index 0 is the local
/// player's, 0 being the winner), the player's time, coins and score, and its race stats.
/// </summary>
public class RaceResultsInfo
{
    public RaceResultsInfo()
    {
        FinishReason = RaceFinishReason.Finished;
        FinishingPositions = new int[0];
        RaceStats = new RaceStats(string.Empty, string.Empty);
    }

    public RaceFinishReason FinishReason { get; set; }
    public int[] FinishingPositions { get; private set; }
    public RaceStats RaceStats { get; private set; }
    public int NumCoinsCollected { get; set; }
    public int PlayerScore { get; set; }
    public float PlayerTime { get; set; }

    /// <summary>
    /// Clears the results for a new race of the setup's players, on its level, with the car of
    /// its local player.
    /// </summary>
    public void Reset(GameSetupInfo setupInfo)
    {
        FinishingPositions = new int[setupInfo.Players.Count];
        NumCoinsCollected = 0;
        PlayerScore = 0;
        PlayerTime = 0.0f;

        PlayerSetupInfo human = setupInfo.Players.Find(player => BaseInputController.IsLocalPlayer(player.InputType));
        string playerVehicle = human != null ? human.VehicleInfo.VehicleName : string.Empty;
        RaceStats = new RaceStats(playerVehicle, setupInfo.LevelName);
    }
}
