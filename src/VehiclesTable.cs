using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cars in file order (name, prefab model, class). The order of VehicleNames is part of the
/// save format and of the online messages, which store indexes into it.
/// </summary>
public class VehiclesTable
{
    public class VehicleEntry
    {
        public string name;
        public string model;
        public VehicleClass carClass;
    }

    private List<VehicleEntry> entries = new List<VehicleEntry>();
    private List<string> vehicleNames = new List<string>();

    public VehiclesTable(List<string[]> records)
    {
        foreach (string[] fields in records)
        {
            VehicleEntry entry = new VehicleEntry();
            entry.name = fields[0];
            entry.model = fields[1];
            entry.carClass = (VehicleClass)Enum.Parse(typeof(VehicleClass), fields[2]);
            entries.Add(entry);
            vehicleNames.Add(entry.name);
        }
    }

    /// <summary>
    /// Null when there is no such car.
    /// </summary>
    public VehicleEntry this[string vehicleName]
    {
        get
        {
            int index = GetVehicleIndex(vehicleName);
            return index >= 0 ? entries[index] : null;
        }
    }

    public IList<string> VehicleNames
    {
        get { return vehicleNames; }
    }

    public List<VehicleEntry> GetCarsOfClass(VehicleClass vehicleClass)
    {
        return entries.FindAll(entry => entry.carClass == vehicleClass);
    }

    public VehicleClass GetVehicleClass(string vehicleName)
    {
        return this[vehicleName].carClass;
    }

    /// <summary>
    /// -1 when there is no such car.
    /// </summary>
    public int GetVehicleIndex(string vehicleName)
    {
        return vehicleNames.IndexOf(vehicleName);
    }

    /// <summary>
    /// -1 when no car uses that prefab.
    /// </summary>
    public int GetVehicleIndexFromPrefab(string prefabName)
    {
        return entries.FindIndex(entry => entry.model == prefabName);
    }
}
