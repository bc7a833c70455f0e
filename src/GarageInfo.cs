/*
 * Keeps the player's owned cars and which one is selected, and writes and reads them through the
 * game's serializer interfaces. Each CarInfo saves its name and one level per upgrade slot under
 * indexed keys. GarageInfo saves the car count first, then each car, then the selection, and
 * Deserialize reads the same keys back to rebuild the list. A new garage holds only the starting
 * car, with its default paintjob taken from GameDatabase.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cars the player owns, with their upgrades, and the car, paintjob and colour selected.
/// </summary>
public class GarageInfo : ISerializable
{
    public const string StartingCarName = "Jeep";

    public class CarInfo : ISerializable
    {
        public string name;
        /// <summary>
        /// The level of each upgrade, indexed by UpgradeType.
        /// </summary>
        public int[] upgradeLevels = new int[7];

        public CarInfo(string name)
        {
            this.name = name;
        }

        public void Serialize(IBasicSerializer serializer, string attribName)
        {
            serializer.StartObject(attribName);
            serializer.Serialize("name", name);
            // The keys run from upgradeLevels[0] to upgradeLevels[6], one for each slot of the
            // fixed seven-entry array.
            for (int i = 0; i < upgradeLevels.Length; ++i)
            {
                serializer.Serialize("upgradeLevels[" + i + "]", upgradeLevels[i]);
            }
            serializer.EndObject(attribName);
        }

        public bool Deserialize(IBasicDeserializer deserializer)
        {
            bool loaded = deserializer.Deserialize("name", ref name);
            for (int i = 0; i < upgradeLevels.Length; ++i)
            {
                // The read comes before && so every level is still read after a failure; loaded
                // only records that something was missing.
                loaded = deserializer.Deserialize("upgradeLevels[" + i + "]", ref upgradeLevels[i]) && loaded;
            }
            return loaded;
        }
    }

    private List<CarInfo> ownedCars = new List<CarInfo>();
    private int selectedCar;

    /// <summary>
    /// The garage starts with one car in its default paintjob and first colour.
    /// </summary>
    public GarageInfo()
    {
        ownedCars.Add(new CarInfo(StartingCarName));
        selectedCar = 0;
        // The first use of GameDatabase.Instance here loads every table from Resources.
        SelectedCarPaintjobName = GameDatabase.Instance.Paintjobs.GetDefaultPaintjob(StartingCarName).name;
        SelectedCarColorIndex = 0;
    }

    public string SelectedCarName
    {
        get { return ownedCars[selectedCar].name; }
    }

    public string SelectedCarPrefabName
    {
        get { return GameDatabase.Instance.Vehicles[SelectedCarName].model; }
    }

    public string SelectedCarPaintjobName { get; private set; }
    public int SelectedCarColorIndex { get; private set; }

    public CarInfo SelectedCarInfo
    {
        get { return ownedCars[selectedCar]; }
    }

    public int NumVehiclesOwned
    {
        get { return ownedCars.Count; }
    }

    public CarInfo GetOwnedCarInfo(int index)
    {
        return ownedCars[index];
    }

    public void Serialize(IBasicSerializer serializer, string attribName)
    {
        serializer.StartObject(attribName);
        serializer.Serialize("numCars", ownedCars.Count);
        for (int i = 0; i < ownedCars.Count; ++i)
        {
            serializer.Serialize("cars[" + i + "]", ownedCars[i]);
        }
        serializer.Serialize("selectedCar", selectedCar);
        serializer.Serialize("selectedPaintjob", SelectedCarPaintjobName);
        serializer.Serialize("selectedColor", SelectedCarColorIndex);
        serializer.EndObject(attribName);
    }

    public bool Deserialize(IBasicDeserializer deserializer)
    {
        int numCars = 0;
        // Without a car count nothing is cleared, so the garage keeps its current cars.
        if (!deserializer.Deserialize("numCars", ref numCars))
        {
            // Keep the starting garage
            return false;
        }
        bool loaded = true;

        ownedCars.Clear();
        for (int i = 0; i < numCars; ++i)
        {
            // A car whose entry fails to read is still added, so the list always holds numCars
            // entries.
            CarInfo car = new CarInfo(string.Empty);
            loaded = deserializer.Deserialize("cars[" + i + "]", car) && loaded;
            ownedCars.Add(car);
        }
        // Properties cannot be passed by ref, so the selection goes through locals seeded with the
        // current values.
        string paintjob = SelectedCarPaintjobName;
        int color = SelectedCarColorIndex;
        // selectedCar is read straight into the field, and SelectedCarName and SelectedCarInfo
        // index ownedCars with it.
        loaded = deserializer.Deserialize("selectedCar", ref selectedCar) && loaded;
        loaded = deserializer.Deserialize("selectedPaintjob", ref paintjob) && loaded;
        loaded = deserializer.Deserialize("selectedColor", ref color) && loaded;
        SelectedCarPaintjobName = paintjob;
        SelectedCarColorIndex = color;
        return loaded;
    }
}
