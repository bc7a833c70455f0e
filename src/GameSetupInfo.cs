/*
 * Keeps one shared description of the next game to build: who races, in which car and class, on
 * which track, with how many laps and at what difficulty, plus the results, targets, purchase and
 * stats objects that go with it. Each Generate or Fill entry point rewrites the fields for one
 * mode. The career, quick-race and online fills then call GenerateAIPlayers, Results.Reset and
 * GenerateRaceTargets in that order. GenerateAIPlayers reads NumPlayers, CarClass and
 * MaxUpgradesMoney, and only fills slots after the existing players, so humans must be added
 * first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Holds info to build a racing game from scratch, depending on current game state. Should have all the info about a challenge, or a session.
public class GameSetupInfo
{
    ///////////////////////////////////////////////////////////////////////////
    // Shared members
    ///////////////////////////////////////////////////////////////////////////
    private static GameSetupInfo instance = new GameSetupInfo();
    /// <summary>
    /// Shared generator created in the constructor from Unity's current global seed. It is
    /// internal, so other classes in the assembly can draw from it.
    /// </summary>
    internal static System.Random rand;

    /// <summary>
    /// Runs once, through the static instance field. The sub-objects are created before
    /// GenerateDefaultSetupInfo because that method writes into DifficultyInfo and Players.
    /// </summary>
    private GameSetupInfo()
    {
        rand = new System.Random(UnityEngine.Random.seed);

        Players = new List<PlayerSetupInfo>();
        DifficultyInfo = new DifficultyConfig();
        Results = new RaceResultsInfo();
        RaceTargets = new RaceTargetsInfo();
        Purchase = new PurchaseInfo();

        // Stays null until GenerateStatsGatheringSetupInfo runs, so only the stats-gathering mode
        // can rely on it.
        StatsGatheringSetupInfo = null;

        GenerateDefaultSetupInfo();
    }

    /// <summary>
    /// Seeds Unity's global random generator from the current time. DateTime.ToBinary gives a long
    /// and the cast keeps its low 32 bits, so launches get different sequences for the Random.Range
    /// calls that pick AI cars and upgrades.
    /// </summary>
    static GameSetupInfo() {
        long time = System.DateTime.Now.ToBinary();
        UnityEngine.Random.seed = (int)time;
    }

    public static GameSetupInfo Instance
    {
        get { return instance; }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Setup members
    ///////////////////////////////////////////////////////////////////////////
    public UserInfo User { get; set; }
    public int CareerEpisode { get; set; }					// If CareerRace, episode number
    public int CareerEventIndex { get; set; }				// If CareerRace, event number
    public string LevelName { get; set; }
    public bool LoadMenuScene { get; set; }					// After finishing this level, should we return to the Menu scene, or go to the next level?
    public GameType GameType { get; set; }
    public RaceType RaceType { get; set; }
    public VehicleClass CarClass { get; set; }
    public int NumLaps { get; set; }
    public DifficultyConfig DifficultyInfo { get; private set; }
    public float TimeAttackInitialTime { get; set; }
    public int NumPlayers { get; set; }
    public int MaxUpgradesMoney { get; set; }
    public List<PlayerSetupInfo> Players { get; private set; }
    /// <summary>
    /// Recomputed on every read by walking Players and asking BaseInputController.IsLocalPlayer
    /// about each player's input type.
    /// </summary>
    public int NumLocalHumanPlayers
    {
        get
        {
            int n = 0;
            for (int i = 0; i < Players.Count; i++)
            {
                if (BaseInputController.IsLocalPlayer(Players[i].InputType))
                {
                    n++;
                }
            }
            return n;
        }
    }
    ///////////////////////////////////////////////////////////////////////////
    // Results
    ///////////////////////////////////////////////////////////////////////////
    public RaceResultsInfo Results { get; private set; }
    public RaceTargetsInfo RaceTargets { get; private set; }

    ///////////////////////////////////////////////////////////////////////////
    // Purchases
    ///////////////////////////////////////////////////////////////////////////
    public PurchaseInfo Purchase { get; private set; }

    ///////////////////////////////////////////////////////////////////////////
    // Track Editor info
    ///////////////////////////////////////////////////////////////////////////
    public TrackEditorInfo TrackInfo { get; private set; }

    ///////////////////////////////////////////////////////////////////////////
    // Stats gathering info
    ///////////////////////////////////////////////////////////////////////////
    public StatsGatheringInfo StatsGatheringSetupInfo { get; private set; }

    ///////////////////////////////////////////////////////////////////////////
    // Methods
    ///////////////////////////////////////////////////////////////////////////
    // Initializes setup info to default: a quick race with 2 players:
    // one controlled by the player, one controlled by the AI computer.
    // Difficulty is medium.
    public void GenerateDefaultSetupInfo()
    {
        User = new UserInfo("Player", 0);
        CareerEpisode = 0;
        CareerEventIndex = 0;
        GameType = GameType.QuickRace;
        RaceType = RaceType.Race;
        CarClass = VehicleClass.C;
        LevelName = string.Empty;
        LoadMenuScene = false;
        // Medium difficulty is the midpoint 0.5. The up and down offsets match the values
        // FillRaceInfo uses for career races.
        DifficultyInfo.Difficulty = 0.5f;
        DifficultyInfo.MaxOffsetUp = 0.4f;
        DifficultyInfo.MaxOffsetDown = 0.25f;
        DifficultyInfo.TargetsOffset = 0.0f;
        NumLaps = 1;
        NumPlayers = 2;
        MaxUpgradesMoney = 0;
        TimeAttackInitialTime = 30f;

        // Clearing first matters because GenerateAIPlayers only tops the list up to NumPlayers.
        // Entries left from an earlier setup would be kept and would count toward the total.
        Players.Clear();

        string defaultCarName = "Jeep";
        int numPlayers = 1;
        PlayerSetupInfo newPlayerInfo = null;
        // Only one slot is built here, for the human. With NumPlayers at 2, GenerateAIPlayers then
        // adds a single AI racer.
        for (int p = 0; p < numPlayers; p++)
        {
            newPlayerInfo = new PlayerSetupInfo();
            newPlayerInfo.Name = "Player " + (p + 1);
            if (p == 0)
                newPlayerInfo.InputType = User != null ? User.InputType : PlayerSetupInfo.DefaultPlayerInputType;
            else
                newPlayerInfo.InputType = InputType.AI + p - 1;
            // The stored name and prefab come from the vehicles table entry found under this name,
            // not from the literal string.
            VehiclesTable.VehicleEntry carInfo = GameDatabase.Instance.Vehicles[defaultCarName];
            // Uses the first paintjob listed for the car, and the slot index picks the color, so
            // slot 0 takes that paintjob's first color.
            PaintjobsTable.PaintjobEntry paintjob = GameDatabase.Instance.Paintjobs.GetPaintjob(defaultCarName, GameDatabase.Instance.Paintjobs.GetVehiclePaintjobs(defaultCarName)[0]);
            newPlayerInfo.VehicleInfo.VehicleColor = paintjob.colors[p];
            newPlayerInfo.VehicleInfo.VehicleName = carInfo.name;
            newPlayerInfo.VehicleInfo.VehiclePrefab = carInfo.model;
            Players.Add(newPlayerInfo);
        }
        GenerateAIPlayers();

        // Every default setup gets a fresh track-editor info pointing at a fixed track file.
        TrackInfo = new TrackEditorInfo();
        TrackInfo.filename = "street_test_track.track";
    }

    // Completes the list of AI racers up to NumPlayers racers in total
    // If there is a MaxUpgradesMoney value, each AI racer will also have some
    // upgrades up to that amount
    // AI Players are drawn at random from the same car class as the player
    // Players.Count should be at least 1
    public void GenerateAIPlayers()
    {
        // All AI players should have the same class as the player, otherwise
        // the race would be too uneven. Here we get all the vehicles in that class
        List<VehiclesTable.VehicleEntry> vehiclesInClass = GameDatabase.Instance.Vehicles.GetCarsOfClass(CarClass);
        // With an empty class, Random.Range(0, 0) below returns 0 and the list lookup throws.
        DebugUtils.Assert(vehiclesInClass.Count > 0, "Error! There are no vehicles of the same class as " + CarClass);

        // Names are pooled for NumPlayers slots and then picked by the new racer's list index, so
        // the AI in slot 3 takes the pool name at index 3.
        AIPlayerNames.PoolPlayerNames(NumPlayers);
        // Adds nothing when Players already holds NumPlayers or more entries. Otherwise each pass
        // appends one AI racer until the counts match.
        while (Players.Count < NumPlayers)
        {
            PlayerSetupInfo newPlayerInfo = new PlayerSetupInfo();
            newPlayerInfo.Name = AIPlayerNames.GetPoolName(Players.Count);
            newPlayerInfo.InputType = InputType.AI;
            int randomVehicleIndex = UnityEngine.Random.Range(0, vehiclesInClass.Count);
            newPlayerInfo.VehicleInfo.VehicleName = vehiclesInClass[randomVehicleIndex].name;
            newPlayerInfo.VehicleInfo.VehiclePrefab = vehiclesInClass[randomVehicleIndex].model;
            newPlayerInfo.VehicleInfo.Paintjob = "Classic";
            // Name, car and paintjob are set before this call because the new vehicle info is
            // passed to PickRandomColor together with this setup.
            newPlayerInfo.VehicleInfo.VehicleColor = VehicleSetupInfo.PickRandomColor(this, newPlayerInfo.VehicleInfo);

            newPlayerInfo.VehicleInfo.ResetUpgrades();
            if (MaxUpgradesMoney > 0)
            {
                // The share of MaxUpgradesMoney depends on the racer's slot index in Players. For
                // example, 1000 with a ratio of 0.75 gives 750, and the int cast drops any
                // fraction. The table needs an entry for every index up to NumPlayers - 1.
                float ratio = GameConstants.UpgradesMoneyPerAIPlayerIndex[Players.Count];
                int money = (int)(MaxUpgradesMoney * ratio);
                GenerateUpgradesForAIPlayer(newPlayerInfo, money); 
            }

            Players.Add(newPlayerInfo);
        }
    }

	/// <summary>
	/// Clears the old targets first. Only TimeTrial and TimeAttack then derive anything; other race
	/// types leave RaceTargets empty. It reads RaceType and DifficultyInfo, so the Fill methods
	/// call it last.
	/// </summary>
	public void GenerateRaceTargets() {
		RaceTargets.Clear();
		switch ( RaceType ) {
			case RaceType.TimeTrial:
			RaceTargets.GenerateTargetTimesForTimeTrial( this );
			break;
			case RaceType.TimeAttack:
			CalculateTimeAttackInitialTime();
			break;
		}
	}

    /// <summary>
    /// Builds a one-player tutorial in a fixed car and level, using User's name and input, so User
    /// must be set. Unlike the other modes it adds no AI racers and generates no targets.
    /// </summary>
    public void GenerateTutorialSetupInfo() {
        GameType = GameType.Tutorial;
        RaceType = RaceType.Race;
        CarClass = VehicleClass.C;
        LevelName = "babyroom3";
        LoadMenuScene = false;
        NumLaps = 3;
        NumPlayers = 1;
        MaxUpgradesMoney = 0;
        
        Players.Clear();
        
        string defaultCarName = "Beetle";
        PlayerSetupInfo humanPlayerInfo = new PlayerSetupInfo();
        humanPlayerInfo.Name = User.Name;
        humanPlayerInfo.InputType = User.InputType;
        VehiclesTable.VehicleEntry carInfo = GameDatabase.Instance.Vehicles[defaultCarName];
        PaintjobsTable.PaintjobEntry paintjob = GameDatabase.Instance.Paintjobs.GetPaintjob(defaultCarName, GameDatabase.Instance.Paintjobs.GetVehiclePaintjobs(defaultCarName)[0]);
        humanPlayerInfo.VehicleInfo.VehicleColor = paintjob.colors[0];
        humanPlayerInfo.VehicleInfo.VehicleName = carInfo.name;
        humanPlayerInfo.VehicleInfo.VehiclePrefab = carInfo.model;
        Players.Add(humanPlayerInfo);

        Results.Reset( this );
	}

    // Calculates the initial time of the Time Attack race depending on the difficulty selected.
    private void CalculateTimeAttackInitialTime()
    {
        // Difficulty is clamped to 0..1 and mapped linearly from 30 seconds at 0 down to 20
        // seconds at 1. The default of 0.5 gives 25 seconds.
        float candidate = Mathf.Clamp01(DifficultyInfo.Difficulty);
        TimeAttackInitialTime = Mathf.Lerp(30f, 20f, candidate);    
    }

    // Sets the setup info to represent a race in career mode
    public void FillRaceInfo(CareerProgressTable.CareerRaceEntry raceInfo)
    {
        LoadMenuScene = false;

        CareerEpisode = raceInfo.episode;
        CareerEventIndex = raceInfo.eventPos;
        LevelName = raceInfo.track;
        GameType = GameType.Career;
        RaceType = raceInfo.raceType;
        // A table value of zero or less means the race type's default count is used, for example 8
        // for Elimination or 1 for TimeTrial.
        NumPlayers = raceInfo.numPlayers <= 0 ? NumPlayersForEventType(RaceType) : raceInfo.numPlayers;
        NumLaps = NumLapsForRaceType(RaceType, raceInfo.track);
        // The difficulty comes from the user's career skill instead of a fixed level.
        // CalculateTimeAttackInitialTime later reads it for Time Attack events.
        DifficultyInfo.Difficulty = User.CareerProgress.Skill;
        DifficultyInfo.MaxOffsetUp = 0.4f;
        DifficultyInfo.MaxOffsetDown = 0.25f;
        DifficultyInfo.TargetsOffset = 0.0f;
        MaxUpgradesMoney = raceInfo.upgradesMoney;
        
        Players.Clear();

        // The human is placed in slot 0 before the class is chosen and the AI is generated, so AI
        // racers fill the remaining slots. The human's own car is not checked against that class.
        FillInHumanPlayerFromCareer();
        int episode = raceInfo.episode;
        // Each class covers two episodes: 0–1 give C, 2–3 give B, 4–5 give A, and 6 onward give S.
        // For example, episode 3 races in class B.
        if (episode < 2)
        {
            CarClass = VehicleClass.C;
        }
        else if (episode < 4)
        {
            CarClass = VehicleClass.B;
        }
        else if (episode < 6)
        {
            CarClass = VehicleClass.A;
        }
        else
        {
            CarClass = VehicleClass.S;
        }

        // Order matters here. The AI needs CarClass and MaxUpgradesMoney set, Results.Reset sees
        // the full roster, and targets come last.
        GenerateAIPlayers();
        Results.Reset(this);
		GenerateRaceTargets();
    }

    /// <summary>
    /// Expects Players[0] to already hold the human's chosen car. Its class becomes the AI class,
    /// and any other entries already in Players are kept and count toward NumPlayers.
    /// </summary>
    public void FillQuickRaceInfo()
    {
        CarClass = GameDatabase.Instance.Vehicles[Players[0].VehicleInfo.VehicleName].carClass;

        GenerateAIPlayers();
        Results.Reset(this);
		GenerateRaceTargets();
    }

    public void FillOnlineRace(OnlineLobby lobby)
    {
        LoadMenuScene = false;
        GameType = GameType.Online;
        RaceType = RaceType.Race;
        LevelName = lobby.Track;
        // Starts at S and is lowered in the loop to the smallest class, by enum value, among the
        // lobby cars. The AI racers then use that class.
        CarClass = VehicleClass.S;
        DifficultyConfig difficultyConfig;
        GameConstants.GetRaceScriptParamsFromDifficulty(QuickRaceDifficulty.Easy, out difficultyConfig);
        // DifficultyInfo is replaced with the Easy preset from GameConstants, not edited in place
        // as in the other modes.
        DifficultyInfo = difficultyConfig;

        NumLaps = NumLapsForRaceType(RaceType.Race, LevelName);
        // Eight slots in total. GenerateAIPlayers fills the slots the lobby's players leave open
        // with AI racers.
        NumPlayers = 8;
        MaxUpgradesMoney = 0;

        VehiclesTable vehiclesTable = GameDatabase.Instance.Vehicles;
        PaintjobsTable paintjobsTable = GameDatabase.Instance.Paintjobs;
        Players.Clear();
        for (int i = 0; i < lobby.Players.Count; ++i) {
            OnlinePlayerInfo onlinePlayerInfo = lobby.Players[i];
            PlayerSetupInfo playerSetupInfo = new PlayerSetupInfo();
            // Only the lobby entry whose SteamId matches the local player's takes the user's input
            // type. Every other entry becomes an online player.
            bool isHuman = onlinePlayerInfo.SteamId == lobby.PlayerSteamId;
            playerSetupInfo.Name = onlinePlayerInfo.Name;
            playerSetupInfo.InputType = isHuman ? User.InputType : InputType.Online;
            IList<string> lobbyVehicleNames = vehiclesTable.VehicleNames;
            // Out-of-range car or paintjob indices from the lobby fall back to 0. An index of -1,
            // or one past the end, picks the first name in the list.
            int carIndex = (onlinePlayerInfo.CarIndex >= 0 && onlinePlayerInfo.CarIndex < lobbyVehicleNames.Count) ? onlinePlayerInfo.CarIndex : 0;
            string carName = lobbyVehicleNames[carIndex];
            playerSetupInfo.VehicleInfo.VehicleName = carName;
            playerSetupInfo.VehicleInfo.VehiclePrefab = vehiclesTable[carName].model;
            playerSetupInfo.VehicleInfo.VehicleColor = onlinePlayerInfo.CarColor;
            List<string> lobbyPaintjobNames = paintjobsTable.GetVehiclePaintjobs(carName);
            int lobbyPaintjobIndex = (onlinePlayerInfo.PaintjobIndex >= 0 && onlinePlayerInfo.PaintjobIndex < lobbyPaintjobNames.Count) ? onlinePlayerInfo.PaintjobIndex : 0;
            string paintjobName = lobbyPaintjobNames[lobbyPaintjobIndex];
            playerSetupInfo.VehicleInfo.Paintjob = paintjobName;
            Players.Add(playerSetupInfo);

            VehicleClass vehicleClass = vehiclesTable.GetVehicleClass(carName);
            if (vehicleClass < CarClass) {
                CarClass = vehicleClass;
            }
        }
        GenerateAIPlayers();
        Results.Reset(this);
        GenerateRaceTargets();
    }
    /// <summary>
    /// Builds the same online race from a network message. NumPlayers equals the message's player
    /// count, so GenerateAIPlayers adds no AI when every slot is listed. With no local player info,
    /// every entry is treated as remote.
    /// </summary>
    public void FillOnlineRace(GameSetupInfoMessage message, OnlinePlayerInfo localPlayerInfo) {
        LoadMenuScene = false;
        GameType = GameType.Online;
        RaceType = RaceType.Race;
        LevelName = message.trackName;
        CarClass = VehicleClass.S;
        DifficultyConfig difficultyConfig;
        GameConstants.GetRaceScriptParamsFromDifficulty(QuickRaceDifficulty.Easy, out difficultyConfig);
        DifficultyInfo = difficultyConfig;

        NumLaps = NumLapsForRaceType(RaceType.Race, LevelName);
        NumPlayers = message.players.Length;
        MaxUpgradesMoney = 0;

        VehiclesTable vehiclesTable = GameDatabase.Instance.Vehicles;
        PaintjobsTable paintjobsTable = GameDatabase.Instance.Paintjobs;
        Players.Clear();
        for (int i = 0; i < message.players.Length; ++i) {
            PlayerInfoMessage onlinePlayerInfo = message.players[i];
            PlayerSetupInfo playerSetupInfo = new PlayerSetupInfo();
            bool isHuman = false;
            if (localPlayerInfo != null) {
                isHuman = onlinePlayerInfo.userId == localPlayerInfo.SteamId;
            }
            string carName;
            if (!isHuman) {
                playerSetupInfo.Name = onlinePlayerInfo.name;
                playerSetupInfo.InputType = InputType.Online;
                IList<string> vehicleNames = vehiclesTable.VehicleNames;
                int vehicleIndex = (onlinePlayerInfo.vehicleIndex >= 0 && onlinePlayerInfo.vehicleIndex < vehicleNames.Count) ? onlinePlayerInfo.vehicleIndex : 0;
                carName = vehicleNames[vehicleIndex];
                playerSetupInfo.VehicleInfo.VehicleName = carName;
                playerSetupInfo.VehicleInfo.VehiclePrefab = vehiclesTable[carName].model;
                playerSetupInfo.VehicleInfo.VehicleColor = onlinePlayerInfo.color;
                List<string> paintjobNames = paintjobsTable.GetVehiclePaintjobs(carName);
                int index = (onlinePlayerInfo.paintjobIndex >= 0 && onlinePlayerInfo.paintjobIndex < paintjobNames.Count) ? onlinePlayerInfo.paintjobIndex : 0;
                string paintjobName = paintjobNames[index];
                playerSetupInfo.VehicleInfo.Paintjob = paintjobName;
            } else {
                playerSetupInfo.Name = localPlayerInfo.Name;
                playerSetupInfo.InputType = User.InputType;
                carName = vehiclesTable.VehicleNames[localPlayerInfo.CarIndex];
                playerSetupInfo.VehicleInfo.VehicleName = carName;
                playerSetupInfo.VehicleInfo.VehiclePrefab = vehiclesTable[carName].model;
                playerSetupInfo.VehicleInfo.VehicleColor = localPlayerInfo.CarColor;
                string paintjobName = paintjobsTable.GetVehiclePaintjobs(carName)[localPlayerInfo.PaintjobIndex];
                playerSetupInfo.VehicleInfo.Paintjob = paintjobName;
            }
            Players.Add(playerSetupInfo);

            // The same class lowering as the lobby version: the lowest class among all listed
            // cars, the local one included, ends up as CarClass.
            VehicleClass vehicleClass = vehiclesTable.GetVehicleClass(carName);
            if (vehicleClass < CarClass) {
                CarClass = vehicleClass;
            }
        }
        GenerateAIPlayers();
        Results.Reset(this);
        GenerateRaceTargets();
    }

    private void FillInHumanPlayerFromCareer()
    {
        PaintjobsTable.PaintjobEntry humanPaintjob;
        Color humanColor;
        // Falls back to the car's default paintjob when the garage's selection isn't found. The
        // color index must be valid for whichever paintjob is used.
        GetPaintjobAndColor(User.Garage.SelectedCarName, User.Garage.SelectedCarPaintjobName, User.Garage.SelectedCarColorIndex, out humanPaintjob, out humanColor);

        PlayerSetupInfo humanPlayerInfo = new PlayerSetupInfo();
        humanPlayerInfo.Name = User.Name;
        humanPlayerInfo.InputType = User.InputType;

        humanPlayerInfo.VehicleInfo.VehicleName = User.Garage.SelectedCarName;
        humanPlayerInfo.VehicleInfo.VehiclePrefab = User.Garage.SelectedCarPrefabName;
        humanPlayerInfo.VehicleInfo.Paintjob = humanPaintjob.name;
        humanPlayerInfo.VehicleInfo.VehicleColor = humanColor;

        // FillRaceInfo clears Players before calling this, so there the human is appended.
        // Otherwise slot 0 is overwritten.
        if (Players.Count == 0)
        {
            Players.Add(humanPlayerInfo);
        }
        else
        {
            Players[0] = humanPlayerInfo;
        }
        humanPlayerInfo.VehicleInfo.AssignUpgrades(User.Garage.SelectedCarInfo);
    }

    private void GenerateUpgradesForAIPlayer(PlayerSetupInfo playerInfo, int money)
    {
        UpgradesTable upgradesTable = GameDatabase.Instance.Upgrades;

        // A random walk is used to choose the AI player's upgrades with the money available.
        // When we start, all upgrades are at level 0, so every level 0 upgrade we can afford
        // is a candidate. We randomly choose one from the list, assign that upgrade to the player
        // and remove it from the list of available upgrades (an upgrade can only be bought once).
        // Then the next level of that upgrade, if any, is added to the list, and anything we can
        // no longer afford is removed.

        string vehicle = playerInfo.VehicleInfo.VehicleName;
        // This goes down as each upgrade is bought.
        int moneyLeft = money;
        // Starts with the level-0 entry of each of the seven upgrade types, cast from the values 0
        // to 6. The table needs a level-0 entry of every type for this car.
        List<UpgradesTable.UpgradeEntry> availableUpgrades = new List<UpgradesTable.UpgradeEntry>(7);
        for (int i = 0; i < 7; ++i)
        {
            UpgradeType type = (UpgradeType)i;
            UpgradesTable.UpgradeEntry upgradeInfo = upgradesTable.Get(vehicle, type, 0);
            DebugUtils.Assert(upgradeInfo != null, "Coudln't find upgrade for " + vehicle + " upgrade " + type + " level 0");
            availableUpgrades.Add(upgradeInfo);
        }

        // Pruning before the loop means a budget below every level-0 price leaves the car with no
        // upgrades.
        RemoveUnaffordableUpgrades(availableUpgrades, moneyLeft);

        // Do a random walk to upgrade the vehicle up to the given money
        while (availableUpgrades.Count > 0)
        {
            // We have to choose at random
            int randomIndex = UnityEngine.Random.Range(0, availableUpgrades.Count);
            UpgradesTable.UpgradeEntry candidate = availableUpgrades[randomIndex];

            // Remove it from the pool
            availableUpgrades.RemoveAt(randomIndex);

            // Procress it for the AI player
            int upgradeIndex = (int)candidate.type;
            // Entry levels start at 0, so buying the entry at level L sets that type's level to L
            // + 1. For example, buying Turbo level 0 gives Turbo level 1, and the level-1 entry is
            // looked up next.
            int level = candidate.level + 1;
            playerInfo.VehicleInfo.UpgradeLevels[upgradeIndex] = level;

            // Take the price from the money left
            moneyLeft -= candidate.price;

            // Add the next possible upgrade to the list, if the table holds that level
            UpgradesTable.UpgradeEntry nextUpgrade = upgradesTable.Get(vehicle, candidate.type, level);
            if (nextUpgrade != null)
            {
                availableUpgrades.Add(nextUpgrade);
            }

            // Pruning after every purchase keeps each remaining entry affordable, so moneyLeft
            // never goes negative. With 500 left, entries priced 300 and 600 leave only the 300
            // one.
            RemoveUnaffordableUpgrades(availableUpgrades, moneyLeft);
        }
    }

    private void RemoveUnaffordableUpgrades(List<UpgradesTable.UpgradeEntry> listUpgrades, int money)
    {
        // Walks backwards so RemoveAt doesn't shift entries still to be checked. A price equal to
        // the money left is kept as affordable.
        for (int i = listUpgrades.Count - 1; i >= 0; --i)
        {
            if (listUpgrades[i].price > money)
            {
                // We can't afford it
                listUpgrades.RemoveAt(i);
            }
        } // for
    }

    private void GetPaintjobAndColor(string carName, string skinName, int colorIndex, out PaintjobsTable.PaintjobEntry paintjob, out Color col)
    {
        paintjob = GameDatabase.Instance.Paintjobs.GetPaintjob(carName, skinName);
        if (paintjob == null)
        {
            paintjob = GameDatabase.Instance.Paintjobs.GetDefaultPaintjob(carName);
        }
        col = paintjob.colors[colorIndex];
    }
    
    ///////////////////////////////////////////////////////////////////////////
    // Stats gathering specific code
    ///////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Sets up a game used for gathering statistics of cars performing a given stunt
    /// Information is specified in the stats.txt file (must exist)
    /// </summary>
    public void GenerateStatsGatheringSetupInfo() {

        // A default user is created only when none exists, so an existing user is kept.
        if (User == null) {
            User = new UserInfo("Player", 0);
        }
        GameType = GameType.QuickRace;
        RaceType = RaceType.StatsGathering;
        LevelName = "test_track";
        LoadMenuScene = false;
        NumLaps = 1;
        // A single bot and no AI. This mode calls none of GenerateAIPlayers, Results.Reset or
        // GenerateRaceTargets.
        NumPlayers = 1;
        TimeAttackInitialTime = 30f;

        Players.Clear();

        StatsGatheringSetupInfo = new StatsGatheringInfo();
        // Must run before the player is built, because the car name, and through it the prefab,
        // come from what this reads.
        StatsGatheringSetupInfo.ReadFromFile("stats.txt");

        PlayerSetupInfo newPlayerInfo = new PlayerSetupInfo();
        newPlayerInfo.Name = "Bot";
        newPlayerInfo.InputType = InputType.StatsGathering;
        newPlayerInfo.VehicleInfo.VehicleColor = Color.red;
        newPlayerInfo.VehicleInfo.VehicleName = StatsGatheringSetupInfo.car;
        newPlayerInfo.VehicleInfo.VehiclePrefab = GameDatabase.Instance.Vehicles[StatsGatheringSetupInfo.car].model;
        Players.Add(newPlayerInfo);
    }

    ///////////////////////////////////////////////////////////////////////////
    // Static methods
    ///////////////////////////////////////////////////////////////////////////
    public static int NumPlayersForEventType(RaceType raceType)
    {
        // Default racer counts, used by FillRaceInfo when the event gives none: eight for the pack
        // race types and one for the solo ones. An unknown type asserts and falls back to 8.
        switch (raceType)
        {
            case RaceType.Race:
                return 8;
            case RaceType.Elimination:
                return 8;
            case RaceType.Evade:
                return 8;
            case RaceType.TimeTrial:
                return 1;
            case RaceType.TimeAttack:
                return 1;
            case RaceType.StatsGathering:
                return 1;
            default:
                DebugUtils.Assert(false, "Invalid race type: " + raceType);
                return 8;
        }
    }
    public static int NumLapsForRaceType(RaceType raceType, string trackName)
    {
        // Starts at 1, so an unknown race type still gets one lap after the assert.
        int result = 1;
        switch (raceType)
        {
            case RaceType.Race:
                // n of laps depends on circuit
                TracksTable tracks = GameDatabase.Instance.Tracks;
                TracksTable.TrackEntry track = tracks[trackName];
                if (track != null)
                {
                    result = track.numLapsRace;
                }
                else 
                {
                    // A Race on a track missing from the tracks table gets 3 laps and a warning
                    // instead of failing.
                    result = 3;
                    Debug.LogWarning("Error! Couldn't find info about " + trackName + " on the tracks database!"); 
                }
                break;

            case RaceType.Elimination:
                result = 5;
                break;

            case RaceType.TimeTrial:
                result = 1;
                break;

            case RaceType.Evade:
                result = 5;
                break;

            case RaceType.TimeAttack:
                result = 2;
                break;

            case RaceType.StatsGathering:
                result = 1;
                break;

            default:
                DebugUtils.Assert(false, "Unknown race type: " + raceType);
                break;
        }
        return result;
    }
}
