using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The car chosen by a player: name, prefab, colour, paintjob and the levels of its seven upgrades.
/// </summary>
public class VehicleSetupInfo
{
    public VehicleSetupInfo()
    {
		VehicleName = "Mustang";
        VehiclePrefab = "Mustang";
        VehicleColor = Color.blue;
        Paintjob = "Classic";

        // Seven upgrade slots; AssignUpgrades reads the same seven from the garage info, which
        // must have at least that many.
        UpgradeLevels = new int[7];
        for (int i = 0; i < 7; ++i)
        {
            UpgradeLevels[i] = 0;
        }
    }

    public string VehicleName
    {
        get;
        set;
    }

    public string VehiclePrefab
    {
        get;
        set;
    }

    public Color VehicleColor
    {
        get;
        set;
    }

    public int[] UpgradeLevels
    {
        get;
        private set;
    }

    public string Paintjob
    {
        get;
        set;
    }

    public void ResetUpgrades()
    {
        for (int i = 0; i < 7; ++i)
        {
            UpgradeLevels[i] = 0;
        }
    }

    public void AssignUpgrades(GarageInfo.CarInfo carInfo)
    {
        for (int i = 0; i < 7; ++i)
        {
            UpgradeLevels[i] = carInfo.upgradeLevels[i];
        }
    }

    public static Color PickRandomColor(GameSetupInfo setupInfo, VehicleSetupInfo vehicleInfo)
    {
        // We start by fetching the complete set of colors for the corresponding car and paintjob
        PaintjobsTable.PaintjobEntry paintjob = GameDatabase.Instance.Paintjobs.GetPaintjob(vehicleInfo.VehicleName, vehicleInfo.Paintjob);
        if (paintjob == null)
        {
            // The default paintjob is assumed to exist; a null here makes reading colors throw.
            paintjob = GameDatabase.Instance.Paintjobs.GetDefaultPaintjob(vehicleInfo.VehicleName);
        }

        Color[] defaultColors = paintjob.colors;

        // We then fetch the current (already picked up) colors for other players, as to remove them from the list
        List<Color> remainingColors = new List<Color>(defaultColors.Length);

        // Transfer all the default colors to the list
        for (int i = 0; i < defaultColors.Length; ++i)
        {
            remainingColors.Add(defaultColors[i]);
        }

        // Now remove the already taken colors
        for (int i = 0; i < setupInfo.Players.Count; ++i)
        {
            Color usedColor = setupInfo.Players[i].VehicleInfo.VehicleColor;
            
            // Removes only one matching entry per player, so a colour listed twice in the paintjob
            // can still be picked once more.
            for (int j = 0; j < remainingColors.Count; ++j)
            {
                if (usedColor == remainingColors[j])
                {
                    remainingColors.RemoveAt(j);
                    break;
                }
            }
        }
        

        // Only checked in DEBUG builds; elsewhere an empty list makes Next return 0, and indexing
        // then throws.
        DebugUtils.Assert(remainingColors.Count > 0, "All colors already picked up?!");

        // We are ready to pick up a random color from the resulting set
        System.Random rand = GameSetupInfo.rand;

        int randomPick = rand.Next(remainingColors.Count);
        return remainingColors[randomPick];
    }
};
