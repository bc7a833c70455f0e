using System;
using System.Collections.Generic;

/// <summary>
/// What completing each career episode unlocks: a track, a paintjob or a vehicle class.
/// </summary>
public class UnlocksTable
{
    public class UnlockEntry
    {
        public int episode;
        public string trackUnlocked = string.Empty;
        public string vehicleForSkin = string.Empty;
        public string skinUnlocked = string.Empty;
        public VehicleClass vehicleClassUnlocked;

        /// <summary>
        /// Fields: episode, Track and the track's scene name, or Skin with the car and the
        /// paintjob, or VehicleClass with the class.
        /// </summary>
        public UnlockEntry(string[] fields)
        {
            episode = int.Parse(fields[0]);
            TypeOfUnlock = (UnlockType)Enum.Parse(typeof(UnlockType), fields[1]);
            switch (TypeOfUnlock)
            {
                case UnlockType.Track:
                    trackUnlocked = fields[2];
                    break;
                case UnlockType.Skin:
                    vehicleForSkin = fields[2];
                    skinUnlocked = fields[3];
                    break;
                case UnlockType.VehicleClass:
                    vehicleClassUnlocked = (VehicleClass)Enum.Parse(typeof(VehicleClass), fields[2]);
                    break;
            }
        }

        public UnlockType TypeOfUnlock { get; private set; }

        /// <summary>
        /// Depends only on the entry's contents (FNV-1a), so it stays the same between runs.
        /// </summary>
        public uint GetHash()
        {
            string contents = episode + "|" + TypeOfUnlock + "|" + trackUnlocked + "|" + vehicleForSkin + "|" + skinUnlocked + "|" + vehicleClassUnlocked;
            uint hash = 2166136261;
            foreach (char c in contents)
            {
                hash = (hash ^ c) * 16777619;
            }
            return hash;
        }
    }

    private List<UnlockEntry> entries = new List<UnlockEntry>();

    public UnlocksTable(List<string[]> records)
    {
        foreach (string[] fields in records)
        {
            entries.Add(new UnlockEntry(fields));
        }
    }

    /// <summary>
    /// The unlocks of the episodes the user has completed.
    /// </summary>
    public List<UnlockEntry> GetItemsUnlocked(UserInfo user)
    {
        CareerProgressTable career = GameDatabase.Instance.Career;
        return entries.FindAll(entry => career.IsEpisodeCompleted(entry.episode, user.CareerProgress));
    }
}
