/*
 * Converts the game's race-type, difficulty, upgrade and camera enums into localized display text,
 * and parses race-type and camera strings back into enum values. Each ToLocalizedString overload
 * first maps the value to a localization key and then asks Localization.instance for the
 * translated text, so every overload depends on that singleton being ready. The parsers lower-case
 * their input and, on text they don't recognize, log a warning and return a default value.
 */
using System;
using UnityEngine;

public static class EnumStrings
{
    /// <summary>
    /// Most keys match the enum names. Time_Trial and Stats_Gathering add an underscore, while
    /// TimeAttack does not.
    /// </summary>
    public static string ToLocalizedString(RaceType raceType)
    {
        string locKey = null;
        switch (raceType)
        {
            case RaceType.Race:
                locKey = "Race";
                break;
            case RaceType.Elimination:
                locKey = "Elimination";
                break;
            case RaceType.TimeTrial:
                locKey = "Time_Trial";
                break;
            case RaceType.Evade:
                locKey = "Evade";
                break;
            case RaceType.TimeAttack:
                locKey = "TimeAttack";
                break;
            case RaceType.StatsGathering:
                locKey = "Stats_Gathering";
                break;
            // An unlisted value still produces text: its enum name becomes the key, so the caller
            // gets whatever Localization returns for that name instead of an error.
            default:
                Debug.LogWarning("Unknown race type: " + raceType);
                locKey = raceType.ToString();
                break;
        }
        string locString = Localization.instance.Get(locKey);
        return locString;
    }
    /// <summary>
    /// Matching is case-insensitive and accepts both the plain and the underscored spelling of the
    /// two-word types, so the localization keys above parse back. For example, "Time_Trial" becomes
    /// "time_trial" and maps to TimeTrial. A null argument throws on ToLower before any comparison.
    /// </summary>
    public static RaceType FromString(string raceTypeStr)
    {
        string lower = raceTypeStr.ToLower();
        if (lower == "race")
            return RaceType.Race;
        else if (lower == "elimination")
            return RaceType.Elimination;
        else if (lower == "timetrial" || lower == "time_trial")
            return RaceType.TimeTrial;
        else if (lower == "evade")
            return RaceType.Evade;
        else if (lower == "timeattack")
            return RaceType.TimeAttack;
        else if (lower == "statsgathering" || lower == "stats_gathering")
            return RaceType.StatsGathering;
        // Unrecognized text is logged and then treated as a plain Race, so callers cannot tell a
        // bad string from "race".
        Debug.LogWarning("Unknown race type: " + raceTypeStr);
        return RaceType.Race;
    }

    public static string ToLocalizedString(QuickRaceDifficulty difficulty)
    {
        string locKey = null;
        switch (difficulty)
        {
            case QuickRaceDifficulty.Easy:
                locKey = "Easy";
                break;
            case QuickRaceDifficulty.Medium:
                locKey = "Medium";
                break;
            case QuickRaceDifficulty.Hard:
                locKey = "Hard";
                break;
            default:
                // Unknown difficulties go through DebugUtils.Assert instead of a warning. The
                // fallback to the enum name as key is the same as for race types.
                DebugUtils.Assert(false, "Unknown difficulty! " + difficulty);
                locKey = difficulty.ToString();
                break;
        }
        string locString = Localization.instance.Get(locKey);
        return locString;
    }

    public static string ToLocalizedString(UpgradeType upgrade)
    {
        string locKey = null;
        switch (upgrade)
        {
            case UpgradeType.Engine:
                locKey = "Engine";
                break;
            case UpgradeType.Turbo:
                locKey = "Turbo";
                break;
            case UpgradeType.Tyres:
                locKey = "Tyres";
                break;
            case UpgradeType.Gearbox:
                locKey = "Gearbox";
                break;
            case UpgradeType.WeightReduction:
                locKey = "Weight_Reduction";
                break;
            case UpgradeType.Brakes:
                locKey = "Brakes";
                break;
            case UpgradeType.Boost:
                locKey = "Boost";
                break;
            default:
                DebugUtils.Assert(false, "Unknown upgrade type! " + upgrade);
                locKey = upgrade.ToString();
                break;
        }
        string locString = Localization.instance.Get(locKey);
        return locString;
    }
    
    /// <summary>
    /// Accepts the lower-cased forms of the camera localization keys below, so "Far_Camera" and
    /// "FAR_CAMERA" both give Far. Anything else logs a warning and returns TopDown.
    /// </summary>
    public static CameraType GetCameraFromString(string camStr) {
        string lower = camStr.ToLower();
        if (lower == "topdown_camera")
            return CameraType.TopDown;
        else if (lower == "far_camera")
            return CameraType.Far;
        else if (lower == "close_camera")
            return CameraType.Close;
        Debug.LogWarning("Unknown camera type: " + camStr);
        return CameraType.TopDown;
    }

    public static string ToLocalizedString(CameraType cameraType)
    {
        string locKey = null;
        switch (cameraType)
        {
            case CameraType.TopDown:
                locKey = "TopDown_Camera";
                break;
            case CameraType.Far:
                locKey = "Far_Camera";
                break;
            case CameraType.Close:
                locKey = "Close_Camera";
                break;
            default:
                DebugUtils.Assert(false, "Unknown camera type! " + cameraType);
                locKey = cameraType.ToString();
                break;
        }
        string locString = Localization.instance.Get(locKey);
        return locString;
    }
}
