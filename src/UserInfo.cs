/*
 * Stores one player profile and moves it between memory and storage: name, slot index, options,
 * career progress, garage and race stats. Load fills it from the cloud copy or the local file
 * through Deserialize, rebuilds unlocks, and may take the platform user name. After each finished
 * race, UpdateInfoAfterRace folds in results, applies new unlocks with notifications and saves.
 * UserStats mirrors its totals to Steam stats and keeps the larger values after load.
 * ScoreUploader sends the best lap to a per-track leaderboard in find-then-upload steps.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class UserInfo : ISerializable
{
    /// <summary>
    /// Combined with the slot index into names such as user0.bin.
    /// </summary>
    public const string DefaultFilename = "user";
    public const string DefaultFileExt = "bin";

    /// <summary>
    /// Deserialize rejects any saved data whose version differs from this. The sub-version is
    /// written but not compared on load.
    /// </summary>
    public const int CurrentVersion = 3;
    public const int CurrentSubVersion = 5;

    /// <summary>
    /// Used by Load. It leaves index at -1, which Load reads as "nothing was deserialized".
    /// </summary>
    private UserInfo()
    {
        Version = CurrentVersion;
        SubVersion = CurrentSubVersion;
    }

    public UserInfo(string name, int userIndex)
    {
        Version = CurrentVersion;
        SubVersion = CurrentSubVersion;

        this.Name = name;
        this.index = userIndex;
    }

    public int Version
    {
        get;
        private set;
    }

    public int SubVersion
    {
        get;
        private set;
    }

    public string Name
    {
        get;
        set;
    }

    public OptionsInfo Options
    {
        get
        {
            return options;
        }
    }

    public CareerInfo CareerProgress
    {
        get
        {
            return careerProgress;
        }
    }

    public GarageInfo Garage
    {
        get
        {
            return garage;
        }
    }

    public UserStats Stats
    {
        get
        {
            return userStats;
        }
    }

	public InputType InputType
	{
		get
		{
			return options.PreferredInputType;
		}
	}

    /// <summary>
    /// Not serialized. BuildUnlockInfo recomputes it on each Load, and ApplyUnlock only ever raises
    /// it.
    /// </summary>
    public VehicleClass HighestClassUnlocked
    {
        get
        {
            return highestClassUnlocked;
        }
    }
    
    public void Save()
    {
        Save(this);
    }

    /// <summary>
    /// Rebuilds unlock state from scratch without notifications. It must run before
    /// CheckForNewUnlocks, because the hashes it records are what stop already-earned unlocks from
    /// notifying again.
    /// </summary>
    void BuildUnlockInfo()
    {
        GameDatabase gameDB = GameDatabase.Instance;
        // Clears flags on the shared GameDatabase first, so unlocks from a previously loaded
        // profile do not carry over to this one.
        gameDB.ResetUnlocks();

        unlockHashes.Clear();
        // Class C is the floor; only VehicleClass unlocks with a larger numeric value raise it.
        highestClassUnlocked = VehicleClass.C;
        List<UnlocksTable.UnlockEntry> unlocks = gameDB.Unlocks.GetItemsUnlocked(this);
        foreach (UnlocksTable.UnlockEntry unlock in unlocks)
        {
            ApplyUnlock(unlock, gameDB, false);

            // Store the hash of the unlocks that we've found in the profile, which 
            //  will be useful later on to quickly find any new unlock found
            uint hash = unlock.GetHash();
            unlockHashes.Add(hash);
        }

        // Now finally also unlock the right track entries based on the career progress
        gameDB.Career.UnlockProgress(this);
    }

    /// <summary>
    /// Applies and notifies only unlocks whose hash is not yet recorded, then records them. A
    /// second call with no new progress therefore applies nothing.
    /// </summary>
    void CheckForNewUnlocks()
    {
        GameDatabase gameDB = GameDatabase.Instance;
        List<UnlocksTable.UnlockEntry> unlocks = gameDB.Unlocks.GetItemsUnlocked(this);
        foreach (UnlocksTable.UnlockEntry unlock in unlocks)
        {
            uint hash = unlock.GetHash();
            // Linear search, so each check costs one pass over the recorded hashes.
            int index = unlockHashes.IndexOf(hash);
            if (index < 0)
            {
                // Well, we found a new unlock!
                ApplyUnlock(unlock, gameDB, true);

                // Anyway, store this unlock even if the value hasn't changed so that next time we don't 
                //  trigger a notification
                unlockHashes.Add(hash);
            }
        }
       
        // Now finally also unlock the right track entries based on the career progress
        gameDB.Career.UnlockProgress(this);
    }

    /// <summary>
    /// Shared by the initial rebuild, with showNotification false, and the post-race check, with it
    /// true. Lookups that fail are logged and skipped rather than thrown.
    /// </summary>
    void ApplyUnlock(UnlocksTable.UnlockEntry unlock, GameDatabase gameDB, bool showNotification)
    {
        NotificationSystem notificationSystem = NotificationSystem.Instance;
        switch (unlock.TypeOfUnlock)
        {
            case UnlockType.Track:
                TracksTable.TrackEntry track = gameDB.Tracks[unlock.trackUnlocked];
                if (track != null)
                {
                    track.unlocked = true;
                }
                else
                {
                    Debug.LogWarning("Trying to unlock a track that doesn't exist? " + unlock.trackUnlocked);
                }

                // Notification
                if (showNotification)
                {
                    notificationSystem.PushTrackUnlockedNotification(unlock.trackUnlocked);
                }
                break;

            case UnlockType.Skin:
                // A missing vehicle only logs a warning; the paintjob lookup still runs with the
                // same name.
                VehiclesTable.VehicleEntry vehicle = gameDB.Vehicles[unlock.vehicleForSkin];
                if (vehicle == null)
                {
                    Debug.LogWarning("Invalid car in an unlock: " + unlock.vehicleForSkin);
                }

                PaintjobsTable.PaintjobEntry paintjob = gameDB.Paintjobs.GetPaintjob(unlock.vehicleForSkin, unlock.skinUnlocked);
                if (paintjob != null)
                {
                    paintjob.unlocked = true;
                }
                else
                {
                    Debug.LogWarning("Unable to find skin unlock: " + unlock.vehicleForSkin + " - " + unlock.skinUnlocked);
                }

                // Notification
                if (showNotification && paintjob != null)
                {
                    // Skin notifications are sent only when the paintjob was found, since its car
                    // and name feed the message.
                    notificationSystem.PushSkinUnlockedNotification(paintjob.car, paintjob.name);
                }
                break;

            case UnlockType.VehicleClass:
                VehicleClass vClass = unlock.vehicleClassUnlocked;
                // Compares the enum's numeric values, so an unlock for a lower class than the
                // current one changes nothing.
                if ((int)vClass > (int)highestClassUnlocked)
                {
                    highestClassUnlocked = vClass;
                }

                // Notification
                if (showNotification)
                {
                    notificationSystem.PushCarClassUnlockedNotification(vClass);
                }
                break;

            default:
				// Without DEBUG defined the Assert call is dropped, so an unknown unlock type does
				// nothing.
				DebugUtils.Assert(false, "Invalid unlock type! " + unlock.TypeOfUnlock);
				break;
        }
    }

    /// <summary>
    /// Order matters here: stats and career are updated before the unlock check, because unlock
    /// conditions are evaluated against the updated profile. Saving comes last so the file holds
    /// the recorded unlocks.
    /// </summary>
    public void UpdateInfoAfterRace()
    {
        GameSetupInfo setupInfo = GameSetupInfo.Instance;
        // Races that end any other way leave the profile untouched and do not save.
        if (setupInfo.Results.FinishReason != RaceFinishReason.Finished)
            return;

        // Update the user stats with the results from the last race
        userStats.UpdateWithRaceStats(setupInfo.Results);

        // Update the career progress with the results 
        careerProgress.UpdateWithRaceResults(setupInfo);

		// Now check for any new unlocks!
		CheckForNewUnlocks();

		// And finally, save the updated info!
		setupInfo.User.Save();
    }

    // Serialization
    public void Serialize(IBasicSerializer serializer, string attribName)
    {
        // Deserialize reads back the same keys; a field added here also needs a matching read
        // there. Each section writes itself through its own Serialize.
        serializer.StartObject(attribName);
        serializer.Serialize("version", Version);
        serializer.Serialize("subversion", SubVersion);
        serializer.Serialize("name", Name);
        serializer.Serialize("index", index);

        // Now serialize each one of the sections
        serializer.Serialize("options", options);
        serializer.Serialize("careerProgress", careerProgress);
        serializer.Serialize("garage", garage);
        serializer.Serialize("userStats", userStats);

        serializer.EndObject(attribName);
    }

    /// <summary>
    /// Returns false when any field fails to read. For a version mismatch it returns false before
    /// reading the name or any section.
    /// </summary>
    public bool Deserialize(IBasicDeserializer deserializer)
    {
        // First set some defaults, in case we cannot load them from file
        Name = GetDefaultUserName();
        // Defaults come first, so a rejected or partial load still leaves a usable name and slot
        // 0. Setting index to 0 here is what tells Load that deserialization was reached.
        index = 0;
        
        bool loaded = true;

        // Start with the version
        int version = -1;
        int subVersion = -1;
        // The read is placed before "&& loaded" so it still runs after an earlier failure; the
        // other order would short-circuit and skip every later field.
        loaded = deserializer.Deserialize("version", ref version) && loaded; 
        loaded = deserializer.Deserialize("subversion", ref subVersion) && loaded; 

        // For now, reject saved data complete that's older than the current version, and just build a new one with 
        //  the defaults.
        if (version != CurrentVersion)
        {
            // A saved version 2 against current version 3 stops here, so options, career, garage
            // and stats keep their freshly constructed defaults.
            return false;
        }

        string name = string.Empty;
        loaded = deserializer.Deserialize("name", ref name) && loaded;

        // Apply the new name
        this.Name = name;

        loaded = deserializer.Deserialize("index", ref index) && loaded;

        // Read all the sections
        loaded = deserializer.Deserialize("options", options) && loaded;
        loaded = deserializer.Deserialize("careerProgress", careerProgress) && loaded;
        loaded = deserializer.Deserialize("garage", garage) && loaded;
        loaded = deserializer.Deserialize("userStats", userStats) && loaded;

        return loaded;
    }

    public static void Save(UserInfo userInfo)
    {
        string fullPath = GetFilePath(userInfo.index);
        BinarySerializer serializer = new BinarySerializer();
        byte[] buffer;
        // The buffer is written to storage only when in-memory serialization succeeded; otherwise
        // the existing save is left as it is.
        bool saved = serializer.SaveToMemory(userInfo, out buffer);
        if (saved)
        {
            SaveSystem.Save(fullPath, buffer, true, false);
        }
        else
        {
            Debug.LogWarning("Error saving user info to file!");
        }
    }

    /// <summary>
    /// Always returns an instance. On failure it holds defaults, and the failure shows only in the
    /// log.
    /// </summary>
    static public UserInfo Load(int index)
    {
        string fullPath = GetFilePath(index);
        UserInfo userInfo = new UserInfo();

        bool loadedFromSteamCloud = false;
        bool loaded = false;

        // Try loading it from Steam Cloud storage if Steam is on
		if (SteamSDK.Instance != null && SteamSDK.Instance.API != null)
		{
            SteamCloudStorage cloudStorage = SteamSDK.Instance.API.CloudStorage;
            string filename = Path.GetFileName(fullPath);

            bool cloudEnabled = cloudStorage.IsCloudEnabled();
            bool filePresent = cloudStorage.OpenFileRead(filename);
            byte[] loadedBuffer = null;
            if (filePresent)
            {
                loadedBuffer = cloudStorage.ReadFile();
				cloudStorage.CloseFileRead();
            }

            // The buffer stays null when no cloud file could be opened, which sends control to the
            // local file below.
            if (loadedBuffer != null)
            {
                MemoryStream memoryStream = new MemoryStream(loadedBuffer);
                loadedFromSteamCloud = BinaryDeserializer.LoadFromStream(userInfo, memoryStream);
            }
        }

        loaded = loadedFromSteamCloud;

        // If it wasn't possible to load it from SteamCloud, try to load it from the file system.
        if (!loadedFromSteamCloud)
        {
            // The local file is read only when the cloud load failed or was not attempted.
            loaded = BinaryDeserializer.LoadFromFile(userInfo, fullPath);
        }

        // In case we couldn't load anything, change user info with the default
        if (userInfo.index < 0)
        {
            // Reached when Deserialize never ran for this object, because it sets index to 0 as
            // its first step.
            userInfo.Name = GetDefaultUserName();
            userInfo.index = 0;
        }

        // Build-up unlock info from the career progress
        userInfo.BuildUnlockInfo();

        // Replace with Steam ID & such whenever that is available and we don't have a name attached
        if (SteamSDK.Instance != null && SteamSDK.Instance.API != null)
        {
            // A non-empty Steam user name replaces whatever name was loaded, so the stored name is
            // not kept while Steam is available.
            string userName = SteamSDK.Instance.API.UserName;
            if (userName != null && userName.Length > 0 && userInfo.Name != userName)
            {
                userInfo.Name = userName;
            }
        }

        // Reports only whether the last attempted source loaded; the returned profile is usable
        // either way.
        if (!loaded)
        {
            Debug.LogWarning("Error loading user info from file!");
        }
        else
        {
            Debug.Log("User successfully loaded from file");
        }
		return userInfo;
    }

    /// <summary>
    /// Profiles live in a fixed subfolder of the local application data folder. A failure to create
    /// it is logged, and the path is still returned.
    /// </summary>
    static string GetFilePath(int index)
    {
        string appDataPath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.LocalApplicationData);
        string directory = Path.Combine(appDataPath, "SuperToyCars");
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
            Debug.LogError("Error creating the directory where the user info is to be serialized: " + directory);
        }

        // Index 2 gives "user2.bin".
        string filename = DefaultFilename + index + "." + DefaultFileExt;
        string fullPath = Path.Combine(directory, filename);

        return fullPath;
    }

    /// <summary>
    /// Tries the Steam user name, then the operating system user name, then the name of the folder
    /// above the personal documents folder.
    /// </summary>
    static string GetDefaultUserName()
    {
        string userName = string.Empty;

        // By far, the best thing to do is return the Steam username
        bool foundSteamName = false;
        if (SteamSDK.Instance != null && SteamSDK.Instance.API != null)
        {
            userName = SteamSDK.Instance.API.UserName;
            foundSteamName = userName != null && userName.Length > 0;
        }

        if (!foundSteamName)
        {
            userName = Environment.UserName;
            if (userName == null || userName.Length == 0)
            {
                // Fall back to the name of the user's home directory
                string myDocuments = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // A documents folder at <home>/<user>/Documents gives the parent <home>/<user>,
                // whose last segment <user> becomes the name.
                string userDirectory = Path.GetDirectoryName(myDocuments);
                userName = Path.GetFileName(userDirectory);
            }
        }
        return userName;
    }

    // All the members of the info
    private VehicleClass highestClassUnlocked;

    /// <summary>
    /// Slot number used in the file name; -1 means no profile data has been read into this object.
    /// </summary>
    private int index = -1;

    private OptionsInfo options = new OptionsInfo();

    private CareerInfo careerProgress = new CareerInfo();

    private GarageInfo garage = new GarageInfo();

    private UserStats userStats = new UserStats();

    /// <summary>
    /// Hashes of every unlock already applied to this profile, filled by BuildUnlockInfo and
    /// extended by CheckForNewUnlocks.
    /// </summary>
    private List<uint> unlockHashes = new List<uint>();
};

/// <summary>
/// Best lap for one track, matched by its lowercase scene name.
/// </summary>
public class FastestLapInfo : ISerializable
{
    public FastestLapInfo(string levelName)
    {
        // Lowercased so lookups through GetFastLapInfo ignore case.
        this.levelName = levelName.ToLower();
        fastestLapTime = float.MaxValue;
        carUsed = string.Empty;
    }

    public string LevelName
    {
        get
        {
            return levelName;
        }
    }
    public void Serialize(IBasicSerializer serializer, string attribName)
    {
        serializer.StartObject(attribName);
        serializer.Serialize("levelName", levelName);
        serializer.Serialize("fastestLapTime", fastestLapTime);
        serializer.Serialize("carUsed", carUsed);
        serializer.EndObject(attribName);
        }

    /// <summary>
    /// Reads the time and car only when the saved level name equals this object's name. On a
    /// mismatch the defaults remain and false is returned.
    /// </summary>
    public bool Deserialize(IBasicDeserializer deserializer)
    {
        bool loaded = true;

        string levelNameLoaded = string.Empty; 
        loaded = deserializer.Deserialize("levelName", ref levelNameLoaded) && loaded;
        // Plain string equality, so a saved name must match the lowercased constructor name
        // exactly.
        if (levelNameLoaded == levelName)
        {
            loaded = deserializer.Deserialize("fastestLapTime", ref fastestLapTime) && loaded;
            loaded = deserializer.Deserialize("carUsed", ref carUsed) && loaded;
        }
        else
        {
            // We don't need to continue deserializing. Just start building from defaults
            loaded = false;
        }
        
        return loaded;
    }

    private string levelName;
    /// <summary>
    /// float.MaxValue means no lap has been recorded yet, so any positive lap beats it.
    /// </summary>
    public float fastestLapTime;
    public string carUsed;
};

/// <summary>
/// Running totals and per-car and per-track records for one profile, saved locally and mirrored to
/// Steam stats.
/// </summary>
public class UserStats : ISerializable
{
    public int totalMoneySpent;

    public float timeRaced;
    public float distanceRaced;

    public float distanceDrifted;
    public float longestDrift;

    public float totalTimeInAir;
    public float longestJump;

    public float[] timeRacedPerCar;
    public float[] distanceRacedPerCar;

    public FastestLapInfo[] fastestsLaps;

    private ScoreUploader scoreUploader = new ScoreUploader();

    /// <summary>
    /// Array sizes follow the current database tables, and Deserialize reads exactly that many
    /// entries, so the table sizes decide what is loaded.
    /// </summary>
    public UserStats()
    {
        VehiclesTable vehiclesTable = GameDatabase.Instance.Vehicles;
        TracksTable tracksTable = GameDatabase.Instance.Tracks;

        timeRacedPerCar = new float[vehiclesTable.VehicleNames.Count];
        distanceRacedPerCar = new float[vehiclesTable.VehicleNames.Count];

        fastestsLaps = new FastestLapInfo[tracksTable.TrackSceneNames.Count];
        for (int i = 0; i < fastestsLaps.Length; ++i)
        {
            fastestsLaps[i] = new FastestLapInfo(tracksTable.TrackSceneNames[i]);
        }
    }

    /// <summary>
    /// Totals are updated for every finished race. The best-lap check and the upload are skipped
    /// only for the custom track scene.
    /// </summary>
    public void UpdateWithRaceStats(RaceResultsInfo results)
    {
        timeRaced += results.PlayerTime;
        distanceRaced += results.RaceStats.distanceRaced;

        distanceDrifted += results.RaceStats.distanceDrifted;
        totalTimeInAir += results.RaceStats.timeInAir;
        longestDrift = Mathf.Max(longestDrift, results.RaceStats.longestDrift);
        longestJump = Mathf.Max(longestJump, results.RaceStats.longestJump);


        // A vehicle name not in the table gives -1, so the per-car arrays are left as they are.
        int vehicleIndex = GetVehicleIndex(results.RaceStats.PlayerVehicle);
        if (vehicleIndex >= 0)
        {
            timeRacedPerCar[vehicleIndex] += results.PlayerTime;
            distanceRacedPerCar[vehicleIndex] += results.RaceStats.distanceRaced;
        }

        // Check for new fastest lap:
        if (results.RaceStats.LevelName == "CustomTrackScene".ToLower())
        {
            // Custom track results are not saved (as lap times are no longer valid once you've changed the track look)
            return;
        }
        FastestLapInfo fastestLapInfo = GetFastLapInfo(results.RaceStats.LevelName);
        // A lap of 0 or less means no lap was timed and is ignored. Stored 62.1 with a new 60.4
        // replaces it; a new 63.0 does not.
        if (fastestLapInfo != null && 
			fastestLapInfo.fastestLapTime > results.RaceStats.fastestLap && 
			results.RaceStats.fastestLap > 0.0f)
        {
            fastestLapInfo.fastestLapTime = results.RaceStats.fastestLap;
            fastestLapInfo.carUsed = results.RaceStats.PlayerVehicle;
        }

        // Upload to the leader-board if Steam is enabled and a lap was ever recorded
        if (fastestLapInfo != null && scoreUploader != null && fastestLapInfo.fastestLapTime < float.MaxValue)
        {
            // The stored best is uploaded after every qualifying race, even when this race did not
            // improve it.
            scoreUploader.UploadScore(results.RaceStats.LevelName, fastestLapInfo.fastestLapTime, fastestLapInfo.carUsed);
        }
    }

    int GetVehicleIndex(string vehicleName)
    {
        VehiclesTable vehiclesTable = GameDatabase.Instance.Vehicles;

        return vehiclesTable.VehicleNames.IndexOf(vehicleName);
    }

    /// <summary>
    /// Returns null for a level with no table entry, which the caller checks before using the
    /// result.
    /// </summary>
    FastestLapInfo GetFastLapInfo(string levelName)
    {
        string levelNameLower = levelName.ToLower();
        for (int i = 0; i < fastestsLaps.Length; ++i)
        {
            if (fastestsLaps[i].LevelName == levelNameLower)
            {
                return fastestsLaps[i];
            }
        }
        return null;
    }

    // Serialization
    public void Serialize(IBasicSerializer serializer, string attribName)
    {
        serializer.StartObject(attribName);
            serializer.Serialize("totalMoneySpent", totalMoneySpent);
            serializer.Serialize("timeRaced", timeRaced);
            serializer.Serialize("distanceRaced", distanceRaced);
            serializer.Serialize("distanceDrifted", distanceDrifted);
            serializer.Serialize("longestDrift", longestDrift);
            serializer.Serialize("totalTimeInAir", totalTimeInAir);
            serializer.Serialize("longestJump", longestJump);
            // Each array element gets its own key, such as "timeRacedPerCar[3]", so entries are
            // matched by position in the vehicle table.
            for (int i = 0; i < timeRacedPerCar.Length; ++i)
            {
                serializer.Serialize("timeRacedPerCar[" + i + "]", timeRacedPerCar[i]);
                serializer.Serialize("distanceRacedPerCar[" + i + "]", distanceRacedPerCar[i]);
            }

            for (int i = 0; i < fastestsLaps.Length; ++i)
            {
                serializer.Serialize("fastestsLaps[" + i + "]", fastestsLaps[i]);
            }
             
        serializer.EndObject(attribName);

		// If steam is available, store it in Steam stats too!
		if (SteamSDK.Instance != null && SteamSDK.Instance.API != null)
		{
			// Every serialization also pushes the totals to Steam.
			StoreStatsInSteam(SteamSDK.Instance.API);
		}
    }

    public bool Deserialize(IBasicDeserializer deserializer)
    {
        bool loaded = true;
        loaded = deserializer.Deserialize("totalMoneySpent", ref totalMoneySpent) && loaded;

        loaded = deserializer.Deserialize("timeRaced", ref timeRaced) && loaded;
        loaded = deserializer.Deserialize("distanceRaced", ref distanceRaced) && loaded;
        loaded = deserializer.Deserialize("distanceDrifted", ref distanceDrifted) && loaded;
        loaded = deserializer.Deserialize("longestDrift", ref longestDrift) && loaded;
        loaded = deserializer.Deserialize("totalTimeInAir", ref totalTimeInAir) && loaded;
        loaded = deserializer.Deserialize("longestJump", ref longestJump) && loaded;

        for (int i = 0; i < timeRacedPerCar.Length; ++i)
        {
            // Uses the same indexed keys Serialize writes.
            loaded = deserializer.Deserialize("timeRacedPerCar[" + i + "]", ref timeRacedPerCar[i]) && loaded;   
            loaded = deserializer.Deserialize("distanceRacedPerCar[" + i + "]", ref distanceRacedPerCar[i]) && loaded; 
        }

        for (int i = 0; i < fastestsLaps.Length; ++i)
        {
            // A lap record saved for a different level name makes the whole load report false,
            // though the remaining fields are still read.
            loaded = deserializer.Deserialize("fastestsLaps[" + i + "]", fastestsLaps[i]) && loaded; 
        }

		// Don't load any steam stats if Steam is not available
		if (SteamSDK.Instance != null && SteamSDK.Instance.API != null)
        {
            // We need to wait for the stats here...sigh
            SteamAPI steamAPI = SteamSDK.Instance.API;
            // Merges now if Steam already delivered the stats; otherwise it defers the merge to
            // the event.
            if (steamAPI.StatsReceived)
            {
                OnSteamStatsReceived(steamAPI);
            }
            else
            {
                steamAPI.StatsReceivedEvent += OnSteamStatsReceived;
            }
        }

        return loaded;
    }

    /// <summary>
    /// Keeps the larger of each local and Steam value, so totals never go down. A local timeRaced
    /// of 300 against a Steam value of 450 becomes 450.
    /// </summary>
    public void OnSteamStatsReceived(SteamAPI api)
    {
        // Merged once, so a profile loaded again registers only its new stats object.
        api.StatsReceivedEvent -= OnSteamStatsReceived;
        // Eesh, do we really have to check stat by stat?
        totalMoneySpent = Mathf.Max(totalMoneySpent, api.GetStatInt("stat_totalMoneySpent"));

        timeRaced = Mathf.Max(timeRaced, api.GetStatFloat("stat_timeRaced"));
        distanceRaced = Mathf.Max(distanceRaced, api.GetStatFloat("stat_distanceRaced"));
        distanceDrifted = Mathf.Max(distanceDrifted, api.GetStatFloat("stat_distanceDrifted"));
        longestDrift = Mathf.Max(longestDrift, api.GetStatFloat("stat_longestDrift"));
        totalTimeInAir = Mathf.Max(totalTimeInAir, api.GetStatFloat("stat_totalTimeInAir"));
        longestJump = Mathf.Max(longestJump, api.GetStatFloat("stat_longestJump"));
        Logger.Log(LogChannels.Steam, "Stats loaded from Steam");
    }

    /// <summary>
    /// Writes each total to its Steam stat and then commits them with StoreStats. The value
    /// returned is the one from StoreStats.
    /// </summary>
    bool StoreStatsInSteam(SteamAPI api)
    {
        bool success = true;
        
        success = api.SetStatInt("stat_totalMoneySpent", totalMoneySpent);

        success = api.SetStatFloat("stat_timeRaced", timeRaced);
        success = api.SetStatFloat("stat_distanceRaced", distanceRaced);
        success = api.SetStatFloat("stat_distanceDrifted", distanceDrifted);
        success = api.SetStatFloat("stat_longestDrift", longestDrift);
        success = api.SetStatFloat("stat_totalTimeInAir", totalTimeInAir);
        success = api.SetStatFloat("stat_longestJump", longestJump);

        success = api.StoreStats();
        return success;
    }
    
};

/// <summary>
/// Sends one lap time at a time to a track's leaderboard. It first asks for the leaderboard and
/// uploads only when the found event arrives, using the values stored by the latest UploadScore
/// call.
/// </summary>
class ScoreUploader
{
    public ScoreUploader()
    {

    }

    public void UploadScore(string trackName, float time, string carName)
    {
        if (SteamSDK.Instance == null || SteamSDK.Instance.API == null)
            return;

        if (SteamSDK.Instance.API.Leaderboards == null)
            return;

        // First start to research the leaderboard
        SteamLeaderboards leaderboards = SteamSDK.Instance.API.Leaderboards;
        
        // Handlers are added once per uploader, so repeated uploads do not stack duplicate
        // callbacks.
        if (!registeredToLeaderboardEvents)
        {
            leaderboards.LeaderboardFoundEvent += OnLeaderboardFound;
            leaderboards.ErrorDownloadingLeaderboardEvent += OnErrorFindingLeaderboard;
            registeredToLeaderboardEvents = true;
        }

        // A second call before the first finishes overwrites these values, so only the latest
        // score is uploaded.
        this.trackName = trackName;
        this.time = time;
        this.carName = carName;
        pendingToUpload = true;

        VehiclesTable vehicles = GameDatabase.Instance.Vehicles;
        carIndex = vehicles.GetVehicleIndex(carName);

        // Only starts the search; the upload happens in OnLeaderboardFound.
        string leaderboardName = NGUITrackLeaderboardScreen.LeaderboardName(trackName);
        leaderboards.FindLeaderboard(leaderboardName);
    }

    /// <summary>
    /// The pending flag ignores found events that arrive when no upload is waiting, and it is
    /// cleared so one request uploads at most once.
    /// </summary>
    void OnLeaderboardFound(SteamAPI api)
    {
        if (!pendingToUpload)
            return;

        // Now upload the score to the leaderboard for this track
        // The milliseconds are using 32 bits, so we must apply a little multiplier first
        if (SteamSDK.Instance != null && SteamSDK.Instance.API != null)
        {
            if (SteamSDK.Instance.API.Leaderboards != null)
            {
                // Converts seconds to whole milliseconds: 61.2347 becomes 61235.
                int timeMilliseconds = Mathf.RoundToInt(time * 1000.0f);
                SteamSDK.Instance.API.Leaderboards.UploadLeaderboardScore(timeMilliseconds, carIndex);
            }
        }

        pendingToUpload = false;
    }

    /// <summary>
    /// Drops the pending score, so nothing is retried until the next UploadScore call.
    /// </summary>
    void OnErrorFindingLeaderboard(SteamAPI api)
    {
        if (!pendingToUpload)
            return;

        Logger.Log(LogChannels.Steam, "Error finding leaderboard for [" + trackName + "]. We can't upload the score");
        pendingToUpload = false;
    }


    bool registeredToLeaderboardEvents;

    float time;

    string trackName = string.Empty;
    string carName = string.Empty;
    int carIndex = -1;
    /// <summary>
    /// Set by UploadScore and cleared by whichever leaderboard event arrives first.
    /// </summary>
    bool pendingToUpload;
};
