using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The tracks by scene name (ignoring case), in file order; that order is part of the save format
/// (the fastest laps of UserStats).
/// </summary>
public class TracksTable
{
    public class TrackEntry
    {
        public string sceneName;
        public string localizedName;
        public string trackImage;
        public int numLapsRace;
        public float targetLapTime;
        public bool unlocked;
        public bool unlockedByDefault;
    }

    private List<TrackEntry> entries = new List<TrackEntry>();
    private List<string> sceneNames = new List<string>();

    /// <summary>
    /// Records: scene name, localization key of its name, image, laps of a race, target lap time
    /// in seconds, unlocked (1 or 0).
    /// </summary>
    public TracksTable(List<string[]> records)
    {
        foreach (string[] fields in records)
        {
            TrackEntry entry = new TrackEntry();
            entry.sceneName = fields[0];
            entry.localizedName = fields[1];
            entry.trackImage = fields[2];
            entry.numLapsRace = int.Parse(fields[3]);
            entry.targetLapTime = float.Parse(fields[4], CultureInfo.InvariantCulture);
            entry.unlockedByDefault = fields[5] == "1";
            entry.unlocked = entry.unlockedByDefault;
            entries.Add(entry);
            sceneNames.Add(entry.sceneName);
        }
    }

    /// <summary>
    /// Null when there is no such track.
    /// </summary>
    public TrackEntry this[string trackName]
    {
        get { return entries.Find(entry => string.Equals(entry.sceneName, trackName, StringComparison.OrdinalIgnoreCase)); }
    }

    public IList<string> TrackSceneNames
    {
        get { return sceneNames; }
    }

    public void ResetUnlocks()
    {
        foreach (TrackEntry entry in entries)
        {
            entry.unlocked = entry.unlockedByDefault;
        }
    }
}
