using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The paintjobs of every car in file order; a car's first paintjob is its default. Each paintjob
/// has the colours it can be painted in, and an unlocked flag that the profile's unlocks raise.
/// </summary>
public class PaintjobsTable
{
    public class PaintjobEntry
    {
        public string car;
        public string name;
        public string texture;
        public Color[] colors;
        public bool unlocked;
        public bool unlockedByDefault;
    }

    private List<PaintjobEntry> entries = new List<PaintjobEntry>();

    /// <summary>
    /// Records: car, name, texture, unlocked (1 or 0), colours as RRGGBB separated by spaces.
    /// </summary>
    public PaintjobsTable(List<string[]> records)
    {
        foreach (string[] fields in records)
        {
            PaintjobEntry entry = new PaintjobEntry();
            entry.car = fields[0];
            entry.name = fields[1];
            entry.texture = fields[2];
            entry.unlockedByDefault = fields[3] == "1";
            entry.unlocked = entry.unlockedByDefault;
            string[] hexColors = fields[4].Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            entry.colors = new Color[hexColors.Length];
            for (int i = 0; i < hexColors.Length; ++i)
            {
                int rgb = int.Parse(hexColors[i], NumberStyles.HexNumber);
                entry.colors[i] = new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
            }
            entries.Add(entry);
        }
    }

    /// <summary>
    /// Null when the car has no such paintjob.
    /// </summary>
    public PaintjobEntry GetPaintjob(string vehicleName, string paintjobName)
    {
        return entries.Find(entry => entry.car == vehicleName && entry.name == paintjobName);
    }

    public PaintjobEntry GetDefaultPaintjob(string vehicleName)
    {
        return entries.Find(entry => entry.car == vehicleName);
    }

    public List<string> GetVehiclePaintjobs(string vehicleName)
    {
        List<string> names = new List<string>();
        foreach (PaintjobEntry entry in entries)
        {
            if (entry.car == vehicleName)
            {
                names.Add(entry.name);
            }
        }
        return names;
    }

    /// <summary>
    /// Fills the list with the indexes, among the car's paintjobs, of those unlocked.
    /// </summary>
    public void GetListOfUnlockedPaintjobIndexessForVehicle(string vehicleName, ref List<int> indexes)
    {
        indexes.Clear();
        int index = 0;
        foreach (PaintjobEntry entry in entries)
        {
            if (entry.car == vehicleName)
            {
                if (entry.unlocked)
                {
                    indexes.Add(index);
                }
                ++index;
            }
        }
    }

    public void ResetUnlocks()
    {
        foreach (PaintjobEntry entry in entries)
        {
            entry.unlocked = entry.unlockedByDefault;
        }
    }
}
