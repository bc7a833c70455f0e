using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's data tables. They are loaded from the text files under Resources the first time
/// Instance is used, so no scene object has to run first.
/// </summary>
public class GameDatabase
{
    private static GameDatabase instance;

    private GameDatabase()
    {
        Vehicles = new VehiclesTable(ReadRecords("Vehicles"));
        Paintjobs = new PaintjobsTable(ReadRecords("Paintjobs"));
        Upgrades = new UpgradesTable(ReadRecords("Upgrades"));
        Tracks = new TracksTable(ReadRecords("Tracks"));
        Career = new CareerProgressTable(ReadRecords("Career"));
        Unlocks = new UnlocksTable(ReadRecords("Unlocks"));
    }

    public static GameDatabase Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameDatabase();
            }
            return instance;
        }
    }

    public VehiclesTable Vehicles { get; private set; }
    public PaintjobsTable Paintjobs { get; private set; }
    public UpgradesTable Upgrades { get; private set; }
    public TracksTable Tracks { get; private set; }
    public CareerProgressTable Career { get; private set; }
    public UnlocksTable Unlocks { get; private set; }

    /// <summary>
    /// Puts every unlocked flag of the tracks and paintjobs back to its value in the tables.
    /// </summary>
    public void ResetUnlocks()
    {
        Tracks.ResetUnlocks();
        Paintjobs.ResetUnlocks();
    }

    /// <summary>
    /// One record a line, its fields separated by commas; empty lines and lines starting with '#'
    /// are skipped.
    /// </summary>
    private static List<string[]> ReadRecords(string resourceName)
    {
        List<string[]> records = new List<string[]>();
        TextAsset asset = Resources.Load(resourceName) as TextAsset;
        foreach (string rawLine in asset.text.Split('\n'))
        {
            string line = rawLine.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            string[] fields = line.Split(',');
            for (int i = 0; i < fields.Length; ++i)
            {
                fields[i] = fields[i].Trim();
            }
            records.Add(fields);
        }
        return records;
    }
}
