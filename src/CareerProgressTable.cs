using System.Collections.Generic;

/// <summary>
/// The career's events in play order, grouped in episodes.
/// </summary>
public class CareerProgressTable
{
    public class CareerRaceEntry
    {
        public int episode;
        public int eventPos;
        public string track;
        public RaceType raceType;
        /// <summary>
        /// Zero or less means the default field size of the race type.
        /// </summary>
        public int numPlayers;
        /// <summary>
        /// The money the AI racers may spend on upgrades.
        /// </summary>
        public int upgradesMoney;
    }

    private List<CareerRaceEntry> events = new List<CareerRaceEntry>();

    /// <summary>
    /// Records: episode, position in the episode, track, race type, players, upgrades money.
    /// </summary>
    public CareerProgressTable(List<string[]> records)
    {
        foreach (string[] fields in records)
        {
            CareerRaceEntry entry = new CareerRaceEntry();
            entry.episode = int.Parse(fields[0]);
            entry.eventPos = int.Parse(fields[1]);
            entry.track = fields[2];
            entry.raceType = EnumStrings.FromString(fields[3]);
            entry.numPlayers = int.Parse(fields[4]);
            entry.upgradesMoney = int.Parse(fields[5]);
            events.Add(entry);
        }
    }

    /// <summary>
    /// Null when there is no such event.
    /// </summary>
    public CareerRaceEntry GetEvent(int episode, int eventPos)
    {
        return events.Find(entry => entry.episode == episode && entry.eventPos == eventPos);
    }

    /// <summary>
    /// An episode is completed when every one of its events is.
    /// </summary>
    public bool IsEpisodeCompleted(int episode, CareerInfo career)
    {
        bool any = false;
        foreach (CareerRaceEntry entry in events)
        {
            if (entry.episode == episode)
            {
                if (!career.IsEventCompleted(entry.episode, entry.eventPos))
                {
                    return false;
                }
                any = true;
            }
        }
        return any;
    }

    /// <summary>
    /// Unlocks the track of every event the user has reached: the first event, the completed ones
    /// and the one after each completed event.
    /// </summary>
    public void UnlockProgress(UserInfo user)
    {
        TracksTable tracks = GameDatabase.Instance.Tracks;
        CareerInfo career = user.CareerProgress;
        for (int i = 0; i < events.Count; ++i)
        {
            bool reached = i == 0 || career.IsEventCompleted(events[i].episode, events[i].eventPos)
                || career.IsEventCompleted(events[i - 1].episode, events[i - 1].eventPos);
            TracksTable.TrackEntry track = tracks[events[i].track];
            if (reached && track != null)
            {
                track.unlocked = true;
            }
        }
    }
}
