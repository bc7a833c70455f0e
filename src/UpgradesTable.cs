using System;
using System.Collections.Generic;

/// <summary>
/// The price of each level of each upgrade of every car.
/// </summary>
public class UpgradesTable
{
    public class UpgradeEntry
    {
        public string car;
        public UpgradeType type;
        public int level;
        public int price;
    }

    private List<UpgradeEntry> entries = new List<UpgradeEntry>();

    /// <summary>
    /// Records: car, upgrade type, level, price.
    /// </summary>
    public UpgradesTable(List<string[]> records)
    {
        foreach (string[] fields in records)
        {
            UpgradeEntry entry = new UpgradeEntry();
            entry.car = fields[0];
            entry.type = (UpgradeType)Enum.Parse(typeof(UpgradeType), fields[1]);
            entry.level = int.Parse(fields[2]);
            entry.price = int.Parse(fields[3]);
            entries.Add(entry);
        }
    }

    /// <summary>
    /// Null when the car has no such upgrade level.
    /// </summary>
    public UpgradeEntry Get(string vehicleName, UpgradeType type, int level)
    {
        return entries.Find(entry => entry.car == vehicleName && entry.type == type && entry.level == level);
    }
}
