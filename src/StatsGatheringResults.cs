/*
 * Runs a parameter sweep for one car. From a StatsGatheringInfo it builds one row for every
 * combination of the listed variable values, each with three timing results preset to -1. The call
 * order the code expects is: apply the current row to a Car, report that row's results, which
 * advances the index, and repeat until Finished. SaveToFile then writes a CSV with a header of
 * variable and result names followed by every row.
 */
using UnityEngine;
using System;
using System.IO;

public class StatsGatheringResults 
{
    public struct Row
    {
        public float[] values;
        public float[] results;

        /// <summary>
        /// Writes every value with three decimals followed by a comma, so 1.5 becomes "1.500,".
        /// Inputs come before results, matching WriteHeader's column order, and each line ends with
        /// a trailing comma like the header.
        /// </summary>
        internal void WriteToFile(StreamWriter writer)
        {
            string line = string.Empty;
            for (int i = 0; i < values.Length; ++i)
            {
                string valString = string.Format("{0:0.000},", values[i]);
                line += valString;
            }

            for (int i = 0; i < results.Length; ++i)
            {
                string valString = string.Format("{0:0.000},", results[i]);
                line += valString;
            }

            writer.WriteLine(line);
        }        
    };

    string[] variableNames;
    string[] resultNames;    
    Row[] rows;
    /// <summary>
    /// Row currently being tested. It only moves forward, in SetResultsForCurrentIndex.
    /// </summary>
    int index = 0;
    string carName = string.Empty;

    public StatsGatheringResults(StatsGatheringInfo info)
    {
        carName = info.car;
        
        variableNames = new string[info.variables.Length];
        for (int i = 0; i < variableNames.Length; ++i)
        {
            variableNames[i] = info.variables[i].name;
        }

        // Result names now, from the tests done
        resultNames = new string[3];
        resultNames[0] = "0-100 Kmh";
        resultNames[1] = "0-150 Kmh";
        resultNames[2] = "0-200 Kmh";
    
        // Compose all the rows we need for all possible permutations, in the same order that we will be receiving 
        //  the results
        GenerateRows(info);
    }

    /// <summary>
    /// Returns null once every row has results.
    /// </summary>
    public float[] CurrentVariableValues
    {
        get
        {
            if (index < 0 || index >= rows.Length)
                return null;

            return rows[index].values;
        }
    }

    public bool Finished
    {
        get
        {
            return index >= rows.Length;
        }
    }

    // Private methods

    void GenerateRows(StatsGatheringInfo info)
    {
        // The row count is the product of each variable's value count; values lists of lengths 2
        // and 3 give 6 rows. A variable with no values gives 0 rows, so Finished is true at once.
        // With no variables there is one row with no inputs.
        int numCombinations  = 1;
        for (int i = 0; i < info.variables.Length; ++i)
        {
            numCombinations *= info.variables[i].values.Length;
        }

        rows = new Row[numCombinations];
        for (int i = 0; i < numCombinations; ++i)
        {
			Row newRow = new Row();
			newRow.results = new float[resultNames.Length];
			newRow.values = new float[info.variables.Length];

			// The -1 placeholder is what SaveToFile writes for any test that never reported.
			for (int j = 0; j < newRow.results.Length; ++j)
			{
				// No one has set this results yet
				newRow.results[j] = -1.0f;
			}

            // Compose the unique variable values that correspond to this permutation
			// This is just a question of how to go over all the permutations valid for each row. I'll just try to
            //  be as systematic as possible 
            int value = i;
            // Reads i as a mixed-radix number, so the first variable changes fastest. With value
            // counts 2 and 3, row 4 gives 4 % 2 = 0 and then 2 % 3 = 2, so it picks value 0 of the
            // first variable and value 2 of the second.
            for (int j = 0; j < info.variables.Length; ++j)
            {
                int valueIndex = value % info.variables[j].values.Length;
                value /= info.variables[j].values.Length;
                newRow.values[j] = info.variables[j].values[valueIndex];
            }

			rows[i] = newRow;
        }
    }

    public void ApplyVariableValues(Car car)
    {
        if (index < 0 || index >= rows.Length)
        {
            Debug.LogWarning("Index out of bounds when trying to apply stats gathering values!");
            return;
        }

        Row row = rows[index];

        // Now look at each variable name and just apply the right values to the car. Remember, the variable names must 
        //  match the names in the Car exactly. 

        for (int i = 0; i < variableNames.Length; ++i)
        {
            // Variable names and row values share indexes because both follow the order of
            // info.variables.
            ApplyVariableValue(car, variableNames[i], row.values[i]);
        }
    }

    void ApplyVariableValue(Car car, string varName, float val)
    {
        if (varName == "EngineTorque")
        {
            car.engine.torqueMultiplier = val;
        }
        else if (varName == "DragZ")
        {
            car.dragMultiplier.z = val;
        }
        else if (varName.StartsWith("GearRatio"))
        {
            // Gear numbers are one-based: "GearRatio3" leaves "3", which becomes gearRatios[2]. A
            // suffix that is not a number makes int.Parse throw.
            string gearNumber = varName.Substring(9);    // remove the "GearRatio" string
            int gearIndex = int.Parse(gearNumber);       // Now I should get the gear number
            gearIndex--;
            car.gearbox.gearRatios[gearIndex] = val;
        }
        else if (varName == "DifferentialRatio")
        {
            car.gearbox.differentialRatio = val;
        }
        else
        {
            // Unrecognised names change nothing on the car.
            Debug.LogWarning("Unknown variable: " + varName);
        }
    }

    public void SetResultsForCurrentIndex(float[] results)
    {
        if (index >= rows.Length)
        {
            Debug.LogWarning("Already finished with all the stats!");
            return;
        }

        // A wrong result count is rejected without advancing, so the same row stays current.
        if (results.Length != rows[index].results.Length)
        {
            Debug.LogWarning("Number of results is not right! " + results.Length + " results coming while we were "
                + "expecting " + rows[index].results.Length);
            return;
        }

        // Now simply assign the results
        for (int i = 0; i < results.Length; ++i)
        {
            rows[index].results[i] = results[i];
        }

        // Move on to the next row
        index++;
    }

    public void SaveToFile()
    {
        DateTime now = DateTime.Now;
        // Gives "Stats_" followed by the car name and a year-month-day_hour-minute stamp, and
        // GetFilePath adds ".csv". Two saves in the same minute target the same file.
        string filename = string.Format("Stats_{0}_{1:0000}{2:00}{3:00}_{4:00}{5:00}", 
                    carName, now.Year, now.Month, now.Day, now.Hour, now.Minute);
        SaveToFile(filename);
    }

    public void SaveToFile(string filename)
    {
		string fullPath = GetFilePath(filename);
        Debug.Log("Saving stats to file " + fullPath);
        FileStream fileStream = null;
		StreamWriter writer = null;
		try
        {
            // FileMode.Create replaces an existing file of that name.
            fileStream = new FileStream(fullPath, FileMode.Create);
			writer = new StreamWriter(fileStream);

			// Write the header first
			WriteHeader(writer);

			// Now write each row, one by one
			for (int i = 0; i < rows.Length; ++i)
			{
                rows[i].WriteToFile(writer);
			}
        }
		catch (Exception e)
        {
            Debug.LogError("Error saving stats to file " + fullPath + ": " + e.ToString());
        }
        finally 
        {
			// Closing the StreamWriter flushes it and closes the FileStream under it. The stream
			// is closed directly only when the writer was never created.
			if (writer != null)
			{
				writer.Close();
			}
			else if (fileStream != null)
			{
				fileStream.Close();
			}
        }    
    }

	public static string GetFilePath(string filename)
    {
        string appDataPath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.LocalApplicationData);
        // Stats go in a fixed subfolder of the local application data folder. If creating it
        // fails, the error is logged and the path is still returned, so the later open fails and
        // is caught in SaveToFile.
        string directory = Path.Combine(appDataPath, "SuperToyCars/Stats");
        try
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            Debug.LogError("Error creating the directory where the stats are to be stored: " + directory);
        }

        // "run1" becomes "run1.csv"; "run1.csv" is left as it is.
        if (!filename.EndsWith(".csv"))
        {
            filename = filename + ".csv";
        }
		string fullPath = Path.Combine(directory, filename);

		return fullPath;
    }

	/// <summary>
	/// Writes the names in the same order as each row's columns, each followed by a comma.
	/// </summary>
	void WriteHeader(StreamWriter writer)
	{
		string line = string.Empty;
		for (int i = 0; i < variableNames.Length; ++i)
		{
			line = line + variableNames[i] + ",";
		}

		for (int i = 0; i < resultNames.Length; ++i)
		{
			line = line + resultNames[i] + ",";
		}

		writer.WriteLine(line);
    }
};
