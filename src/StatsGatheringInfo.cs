using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// What a stats-gathering run measures: the car, and the values to try for each of its variables.
/// </summary>
public class StatsGatheringInfo
{
    public class Variable
    {
        public string name;
        public float[] values;
    }

    public string car = string.Empty;
    public Variable[] variables = new Variable[0];

    /// <summary>
    /// Reads "car = name" and "Variable = v1, v2, ..." lines (relative paths from the working
    /// folder); empty lines and lines starting with '#' are skipped.
    /// </summary>
    public void ReadFromFile(string filename)
    {
        List<Variable> read = new List<Variable>();
        foreach (string rawLine in File.ReadAllLines(filename))
        {
            string line = rawLine.Trim();
            int equals = line.IndexOf('=');
            if (line.Length == 0 || line.StartsWith("#") || equals < 0)
            {
                continue;
            }
            string key = line.Substring(0, equals).Trim();
            string value = line.Substring(equals + 1).Trim();
            if (key == "car")
            {
                car = value;
                continue;
            }

            Variable variable = new Variable();
            variable.name = key;
            string[] pieces = value.Split(',');
            variable.values = new float[pieces.Length];
            for (int i = 0; i < pieces.Length; ++i)
            {
                variable.values[i] = float.Parse(pieces[i].Trim(), CultureInfo.InvariantCulture);
            }
            read.Add(variable);
        }
        variables = read.ToArray();
    }
}
