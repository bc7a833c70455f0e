using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Names for the AI racers: a race's field draws its names at random, with no name twice.
/// </summary>
public static class AIPlayerNames
{
    private static readonly string[] Names =
    {
        "Rusty", "Turbo Tom", "Speedy", "Max", "Bolt", "Dash", "Zippy", "Nitro", "Ace", "Flash", "Blaze", "Skid"
    };

    private static List<string> pool = new List<string>();

    /// <summary>
    /// Draws the names of a field of numPlayers, one for each slot.
    /// </summary>
    public static void PoolPlayerNames(int numPlayers)
    {
        List<string> remaining = new List<string>(Names);
        pool.Clear();
        for (int i = 0; i < numPlayers; ++i)
        {
            int pick = Random.Range(0, remaining.Count);
            pool.Add(remaining[pick]);
            remaining.RemoveAt(pick);
        }
    }

    public static string GetPoolName(int index)
    {
        return pool[index];
    }
}
