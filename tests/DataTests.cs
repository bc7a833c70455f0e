/*
 * Tests the game's data layer: enum display strings, the race setups GameSetupInfo builds for
 * quick, career, tutorial, stats-gathering and online races, race targets, and bot colours. They
 * also cover the UserInfo profile as it is saved and loaded from file or the Steam cloud, updated
 * after a race, merged with Steam stats, and read back field by field by the binary deserializer.
 * xUnit builds a new instance for each test, so the constructor puts the shared setup back to the
 * default quick race and empties the notification queue first. The helpers below set results and
 * play career events as a finished race would, then let UserInfo apply them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Game data, the user's profile and the race setup, through GameSetupInfo and UserInfo.
/// </summary>
public class DataTests : GameTest
{
    /// <summary>
    /// Both are the shared instances that game code reaches through Instance, so the tests read and
    /// change the very objects the code under test uses.
    /// </summary>
    GameSetupInfo info = GameSetupInfo.Instance;
    GameDatabase db = GameDatabase.Instance;

    /// <summary>
    /// Runs before every test, so each starts from one keyboard human against one bot (see
    /// DefaultSetupIsAHumanInAJeepAgainstOneClassCBot). Popping until nothing is pending drops
    /// notifications left by earlier tests.
    /// </summary>
    public DataTests()
    {
        info.GenerateDefaultSetupInfo();
        while (NotificationSystem.Instance.AnyNotificationScreenPending)
        {
            NotificationSystem.Instance.PopNotificationScreen();
        }
    }

    /// <summary>
    /// Looks for user&lt;index&gt;.bin anywhere under the local application data folder. Single
    /// throws when there is no match or more than one, so the test fails if the profile was never
    /// written.
    /// </summary>
    static string ProfilePath(int index)
    {
        string appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        return Directory.GetFiles(appData, "user" + index + ".bin", SearchOption.AllDirectories).Single();
    }

    /// <summary>
    /// Byte channels as the lobby's carInfo strings carry them, turned into an opaque Color through
    /// Color32.
    /// </summary>
    static Color Rgb(byte r, byte g, byte b)
    {
        return new Color32(r, g, b, 255);
    }

    /// <summary>
    /// Sets the results of the race the setup describes, as the race would leave them.
    /// </summary>
    void SetResults(RaceFinishReason reason, int position, float distance, float fastestLap, int coins)
    {
        // Reset first so nothing from an earlier race in the same test carries over; only slot 0
        // of FinishingPositions is set, and PlayerTime is always 100.
        info.Results.Reset(info);
        info.Results.FinishReason = reason;
        info.Results.FinishingPositions[0] = position;
        info.Results.NumCoinsCollected = coins;
        info.Results.PlayerTime = 100f;
        info.Results.RaceStats.distanceRaced = distance;
        info.Results.RaceStats.fastestLap = fastestLap;
    }

    /// <summary>
    /// A new profile, saved and loaded as the game loads it (a missing profile would load as user 0).
    /// </summary>
    UserInfo NewProfile(int index)
    {
        // Saving and loading back makes info.User the loaded object, so later saves and
        // UserInfo.Load(index) in the test go through the same file.
        new UserInfo("Racer", index).Save();
        info.User = UserInfo.Load(index);
        return info.User;
    }

    void PlayCareerEvent(int episode, int eventPos, int position, float fastestLap)
    {
        // Each call reports the event finished at the given place with 100 distance and 2 coins.
        // Four calls therefore give the 400 distance checked in
        // FinishedRaceUpdatesTheProfileAndAQuitChangesNothing.
        info.FillRaceInfo(db.Career.GetEvent(episode, eventPos));
        SetResults(RaceFinishReason.Finished, position, 100f, fastestLap, 2);
        info.User.UpdateInfoAfterRace();
    }

    [Fact]
    public void EnumStringsLocalizeAndParseNames()
    {
        // One display string per value in declaration order, so adding a value to any of these
        // enums means extending its expected array.
        Assert.Equal(new[] { "Race", "Elimination", "Time Trial", "Evade", "Time Attack", "Stats Gathering" },
            Enum.GetValues(typeof(RaceType)).Cast<RaceType>().Select(t => EnumStrings.ToLocalizedString(t)));
        Assert.Equal(new[] { "Easy", "Medium", "Hard" },
            Enum.GetValues(typeof(QuickRaceDifficulty)).Cast<QuickRaceDifficulty>().Select(d => EnumStrings.ToLocalizedString(d)));
        Assert.Equal(new[] { "Engine", "Turbo", "Tyres", "Gearbox", "Weight Reduction", "Brakes", "Boost" },
            Enum.GetValues(typeof(UpgradeType)).Cast<UpgradeType>().Select(u => EnumStrings.ToLocalizedString(u)));
        Assert.Equal(new[] { "Top-down camera", "Far camera", "Close camera" },
            Enum.GetValues(typeof(CameraType)).Cast<CameraType>().Select(c => EnumStrings.ToLocalizedString(c)));

        // Expected mapping: case does not matter, an underscore may sit between words, "drag race"
        // gives Race, and "helicopter" gives the top-down camera.
        Assert.Equal(RaceType.TimeTrial, EnumStrings.FromString("Time_Trial"));
        Assert.Equal(RaceType.StatsGathering, EnumStrings.FromString("STATSGATHERING"));
        Assert.Equal(RaceType.Race, EnumStrings.FromString("drag race"));
        Assert.Equal(CameraType.Close, EnumStrings.GetCameraFromString("Close_Camera"));
        Assert.Equal(CameraType.TopDown, EnumStrings.GetCameraFromString("helicopter"));
    }

    [Fact]
    public void DefaultSetupIsAHumanInAJeepAgainstOneClassCBot()
    {
        Assert.Equal(GameType.QuickRace, info.GameType);
        Assert.Equal(2, info.Players.Count);
        Assert.Equal(1, info.NumLocalHumanPlayers);

        PlayerSetupInfo human = info.Players[0];
        Assert.Equal(InputType.Keyboard, human.InputType);
        Assert.Equal("Jeep", human.VehicleInfo.VehicleName);
        Assert.Equal("Jeep", human.VehicleInfo.VehiclePrefab);
        Assert.Equal(db.Paintjobs.GetDefaultPaintjob("Jeep").colors[0], human.VehicleInfo.VehicleColor);

        PlayerSetupInfo bot = info.Players[1];
        Assert.Equal(InputType.AI, bot.InputType);
        // The bot may drive any class C car rather than a fixed one, but its colour must differ
        // from the human's.
        Assert.Equal(VehicleClass.C, db.Vehicles.GetVehicleClass(bot.VehicleInfo.VehicleName));
        Assert.Equal("Classic", bot.VehicleInfo.Paintjob);
        Assert.NotEqual(human.VehicleInfo.VehicleColor, bot.VehicleInfo.VehicleColor);
        Assert.NotEmpty(bot.Name);
    }

    [Fact]
    public void QuickRaceFillsTheFieldWithBotsOfTheHumanCarsClass()
    {
        // Removing the default bot leaves only the human, so FillQuickRaceInfo must add all five
        // bots itself to reach NumPlayers 6.
        info.Players.RemoveAt(1);
        info.Players[0].VehicleInfo.VehicleName = "Mustang";
        info.NumPlayers = 6;
        info.LevelName = "Kitchen1";
        info.RaceType = RaceType.TimeTrial;
        // A leftover time that the fill is expected to clear to 0.
        info.Results.PlayerTime = 99f;

        info.FillQuickRaceInfo();

        // The class follows the human's car: Mustang is class B, and every bot is given a Mustang
        // too.
        Assert.Equal(VehicleClass.B, info.CarClass);
        Assert.Equal(6, info.Players.Count);
        Assert.All(info.Players.Skip(1), p => Assert.Equal("Mustang", p.VehicleInfo.VehicleName));
        // All six names and all six colours must be distinct.
        Assert.Equal(6, info.Players.Select(p => p.Name).Distinct().Count());
        Assert.Equal(6, info.Players.Select(p => p.VehicleInfo.VehicleColor).Distinct().Count());
        Assert.Equal(6, info.Results.FinishingPositions.Length);
        Assert.Equal(0f, info.Results.PlayerTime);
        Assert.Equal("Mustang", info.Results.RaceStats.PlayerVehicle);
        // The stats keep the level name lower-cased: "Kitchen1" becomes "kitchen1".
        Assert.Equal("kitchen1", info.Results.RaceStats.LevelName);
        Assert.Equal(3, info.RaceTargets.TargetTimes.Length);
    }

    [Fact]
    public void CareerEventSetsClassLapsFieldAndAffordableBotUpgrades()
    {
        // Episode 2, event 0 is expected to be a 4-lap, eight-car class B race on kitchen2, at the
        // profile's skill and with the garage's selected car for the human.
        info.FillRaceInfo(db.Career.GetEvent(2, 0));

        Assert.Equal(GameType.Career, info.GameType);
        Assert.Equal("kitchen2", info.LevelName);
        Assert.Equal(VehicleClass.B, info.CarClass);
        Assert.Equal(4, info.NumLaps);
        Assert.Equal(8, info.Players.Count);
        Assert.Equal(info.User.CareerProgress.Skill, info.DifficultyInfo.Difficulty);
        Assert.Equal(info.User.Garage.SelectedCarName, info.Players[0].VehicleInfo.VehicleName);

        bool anyUpgrade = false;
        for (int i = 1; i < info.Players.Count; ++i)
        {
            VehicleSetupInfo car = info.Players[i].VehicleInfo;
            // A bot's budget is 1500 times its index's factor in UpgradesMoneyPerAIPlayerIndex; a
            // factor of 0.5, for example, would give 750.
            int budget = (int)(1500 * GameConstants.UpgradesMoneyPerAIPlayerIndex[i]);
            // Prices of the seven upgrade types read at level 0, which is what a bot pays to reach
            // level 1; only levels 0 and 1 are checked.
            List<int> prices = Enumerable.Range(0, 7).Select(t => db.Upgrades.Get(car.VehicleName, (UpgradeType)t, 0).price).ToList();
            // Spent is the total over the types the bot bought, and it must stay within budget.
            int spent = Enumerable.Range(0, 7).Where(t => car.UpgradeLevels[t] == 1).Sum(t => prices[t]);
            Assert.InRange(spent, 0, budget);
            // The walk only stops when nothing left is affordable
            Assert.All(Enumerable.Range(0, 7).Where(t => car.UpgradeLevels[t] == 0), t => Assert.True(prices[t] > budget - spent));
            anyUpgrade |= spent > 0;
        }
        // At least one bot must have bought something, so prices or budgets that leave every bot
        // stock fail here.
        Assert.True(anyUpgrade);

        // Episode 0, event 0 is a four-car class C race in which no bot gets any upgrade.
        info.FillRaceInfo(db.Career.GetEvent(0, 0));
        Assert.Equal(VehicleClass.C, info.CarClass);
        Assert.Equal(4, info.Players.Count);
        Assert.All(info.Players, p => Assert.DoesNotContain(1, p.VehicleInfo.UpgradeLevels));
    }

    [Fact]
    public void TutorialAndStatsGatheringSetups()
    {
        // Set before generating, so the tutorial's single player takes this input instead of the
        // keyboard.
        info.User.Options.PreferredInputType = InputType.Controller2;
        info.GenerateTutorialSetupInfo();

        Assert.Equal(GameType.Tutorial, info.GameType);
        Assert.Equal("babyroom3", info.LevelName);
        PlayerSetupInfo human = info.Players.Single();
        Assert.Equal(InputType.Controller2, human.InputType);
        Assert.Equal("Beetle", human.VehicleInfo.VehicleName);
        Assert.Equal(info.User.Name, human.Name);
        // One player, so FinishingPositions has a single slot.
        Assert.Single(info.Results.FinishingPositions);

        // Replaces the tutorial setup with one Jeep driven by StatsGathering input, no local
        // humans, and two variables with two values each.
        info.GenerateStatsGatheringSetupInfo();

        Assert.Equal(RaceType.StatsGathering, info.RaceType);
        Assert.Equal("test_track", info.LevelName);
        PlayerSetupInfo bot = info.Players.Single();
        Assert.Equal(InputType.StatsGathering, bot.InputType);
        Assert.Equal(0, info.NumLocalHumanPlayers);
        Assert.Equal("Jeep", bot.VehicleInfo.VehicleName);
        StatsGatheringInfo stats = info.StatsGatheringSetupInfo;
        Assert.Equal(new[] { "EngineTorque", "DragZ" }, stats.variables.Select(v => v.name));
        Assert.Equal(new[] { 300f, 400f }, stats.variables[0].values);
        Assert.Equal(new[] { 0.3f, 0.5f }, stats.variables[1].values);
    }

    [Fact]
    public void OnlineRaceFromLobbyAndFromMessage()
    {
        // The lobby is filled through the test's networking object before OnlineLobby reads it.
        SteamNetworking net = SteamSDK.Instance.API.Networking;
        ulong lobbyId = net.CreateLobby(8);
        net.SetLobbyData(lobbyId, OnlineLobby.LobbyTrackKey, "kitchen2");
        // carInfo is "car,paintjob,r,g,b": car index 2, paintjob 0 and pure blue, asserted below
        // as a blue Mustang.
        net.SetLobbyMemberDataForLocalUser(lobbyId, "carInfo", "2,0,0,0,255");
        net.AddLobbyMember(lobbyId, 42, "Remote");
        // Car index 99 is out of range; the remote player is expected to fall back to a Jeep with
        // the Classic paintjob while keeping red.
        net.SetLobbyMemberData(lobbyId, 42, "carInfo", "99,7,255,0,0");
        OnlineLobby lobby = new OnlineLobby(lobbyId);

        // The two lobby members come first and AI bots fill the field up to eight cars.
        info.FillOnlineRace(lobby);

        Assert.Equal(GameType.Online, info.GameType);
        Assert.Equal("kitchen2", info.LevelName);
        Assert.Equal(4, info.NumLaps);
        Assert.Equal(8, info.Players.Count);
        Assert.Equal(VehicleClass.C, info.CarClass);
        PlayerSetupInfo local = info.Players[0];
        Assert.Equal(InputType.Keyboard, local.InputType);
        Assert.Equal("Mustang", local.VehicleInfo.VehicleName);
        Assert.Equal(Rgb(0, 0, 255), local.VehicleInfo.VehicleColor);
        PlayerSetupInfo remote = info.Players[1];
        Assert.Equal("Remote", remote.Name);
        Assert.Equal(InputType.Online, remote.InputType);
        Assert.Equal("Jeep", remote.VehicleInfo.VehicleName);
        Assert.Equal("Classic", remote.VehicleInfo.Paintjob);
        Assert.Equal(Rgb(255, 0, 0), remote.VehicleInfo.VehicleColor);
        Assert.All(info.Players.Skip(2), p => Assert.Equal(InputType.AI, p.InputType));

        GameSetupInfoMessage message = new GameSetupInfoMessage();
        message.trackName = "babyroom1";
        // From a message, the remote entry's vehicleIndex -1 and paintjobIndex 5 are expected to
        // give a Jeep with the Classic paintjob in green. The local user's entry takes the lobby
        // player's name and the Mustang instead of its own "ignored" name and car 0.
        message.players = new[]
        {
            new PlayerInfoMessage { userId = 42, name = "Remote", vehicleIndex = -1, paintjobIndex = 5, color = Color.green },
            new PlayerInfoMessage { userId = lobby.PlayerSteamId, name = "ignored", vehicleIndex = 0 }
        };
        // Players keep the message's order: remote first, then local.
        info.FillOnlineRace(message, lobby.Players[0]);

        Assert.Equal("babyroom1", info.LevelName);
        Assert.Equal(2, info.Players.Count);
        Assert.Equal("Jeep", info.Players[0].VehicleInfo.VehicleName);
        Assert.Equal("Classic", info.Players[0].VehicleInfo.Paintjob);
        Assert.Equal(Color.green, info.Players[0].VehicleInfo.VehicleColor);
        Assert.Equal(InputType.Online, info.Players[0].InputType);
        Assert.Equal(lobby.Players[0].Name, info.Players[1].Name);
        Assert.Equal(InputType.Keyboard, info.Players[1].InputType);
        Assert.Equal("Mustang", info.Players[1].VehicleInfo.VehicleName);
    }

    [Fact]
    public void RaceTargetsForTimeTrialAndTimeAttack()
    {
        info.RaceType = RaceType.TimeTrial;
        info.LevelName = "kitchen1";
        info.NumLaps = 2;
        info.GenerateRaceTargets();
        float[] normal = info.RaceTargets.TargetTimes;
        // Expected first target: 42 × 2 × 1.05 = 88.2 for two laps, within 3 decimals; later
        // targets are looser, so they are larger.
        Assert.Equal(42f * 2 * 1.05f, normal[0], 3);
        Assert.True(normal[0] < normal[1] && normal[1] < normal[2]);

        // Difficulty 1 must tighten the first target below the one just computed.
        info.DifficultyInfo.Difficulty = 1f;
        info.GenerateRaceTargets();
        Assert.True(info.RaceTargets.TargetTimes[0] < normal[0]);

        // A time attack gets no target times, only a starting time of 25 at difficulty 0.5.
        info.DifficultyInfo.Difficulty = 0.5f;
        info.RaceType = RaceType.TimeAttack;
        info.GenerateRaceTargets();
        Assert.Equal(25f, info.TimeAttackInitialTime);
        Assert.Empty(info.RaceTargets.TargetTimes);
    }

    [Fact]
    public void PickRandomColorNeverReturnsATakenColor()
    {
        // Players hold colours 1 to 6 of the Jeep Classic paintjob beside the human. The test
        // expects colours[7] to be the only free one, so twenty draws must all return it even
        // though the car names a paintjob that does not exist.
        Color[] colors = db.Paintjobs.GetPaintjob("Jeep", "Classic").colors;
        info.Players.RemoveAt(1);
        for (int i = 1; i < 7; ++i)
        {
            PlayerSetupInfo player = new PlayerSetupInfo();
            player.VehicleInfo.VehicleColor = colors[i];
            info.Players.Add(player);
        }
        VehicleSetupInfo car = new VehicleSetupInfo();
        car.VehicleName = "Jeep";
        car.Paintjob = "Unknown";
        for (int i = 0; i < 20; ++i)
        {
            Assert.Equal(colors[7], VehicleSetupInfo.PickRandomColor(info, car));
        }
    }

    /// <summary>
    /// Compares the fields the profile test sets; event (0, 1) and the tutorial flag are checked on
    /// actual alone, since the race and the flag were set before saving.
    /// </summary>
    static void AssertSameProfile(UserInfo expected, UserInfo actual)
    {
        Assert.Equal(expected.Options.SoundVolume, actual.Options.SoundVolume);
        Assert.Equal(expected.Options.PreferredCameraType, actual.Options.PreferredCameraType);
        Assert.Equal(expected.InputType, actual.InputType);
        Assert.Equal(expected.Options.UsePixelatePostProcess, actual.Options.UsePixelatePostProcess);
        Assert.Equal(expected.CareerProgress.MainCurrency, actual.CareerProgress.MainCurrency);
        Assert.Equal(expected.CareerProgress.Skill, actual.CareerProgress.Skill);
        Assert.True(actual.CareerProgress.IsEventCompleted(0, 1));
        Assert.True(actual.CareerProgress.InGameTutorialPlayed);
        Assert.Equal(expected.Stats.distanceRaced, actual.Stats.distanceRaced);
        Assert.Equal(expected.Stats.fastestsLaps[1].fastestLapTime, actual.Stats.fastestsLaps[1].fastestLapTime);
    }

    [Fact]
    public void ProfileSavedLoadsBackFromFileAndFromSteamCloud()
    {
        UserInfo user = new UserInfo("Saver", 7);
        user.Options.SoundVolume = 0.3f;
        user.Options.PreferredCameraType = CameraType.Close;
        user.Options.PreferredInputType = InputType.Controller3;
        user.Options.UsePixelatePostProcess = true;
        user.CareerProgress.InGameTutorialPlayed = true;
        user.Stats.distanceRaced = 123f;
        user.Stats.fastestsLaps[1].fastestLapTime = 33f;
        info.User = user;
        // Finishing the event saves the profile: ProfilePath(7) below only finds the file because
        // of that save.
        PlayCareerEvent(0, 1, 0, 0f);

        // From the Steam cloud copy, with the local file gone
        File.Delete(ProfilePath(7));
        // With the file gone, Load is expected to use the Steam cloud copy, whose name comes from
        // the Steam user and not the saved one.
        UserInfo fromCloud = UserInfo.Load(7);
        AssertSameProfile(user, fromCloud);
        Assert.Equal(SteamSDK.Instance.API.UserName, fromCloud.Name);

        // From the file, with Steam off
        fromCloud.Name = "Saver";
        fromCloud.Save();
        // Steam stays off for the rest of the test, so the next Load can only read the file just
        // saved.
        SteamSDK.SetOn(false);
        UserInfo fromFile = UserInfo.Load(7);
        AssertSameProfile(user, fromFile);
        Assert.Equal("Saver", fromFile.Name);

        // A profile of another version loads as defaults
        BinarySerializer serializer = new BinarySerializer();
        byte[] buffer;
        // One version behind the current one: Load is expected to discard it and give defaults
        // (volume 1, no money, tutorial not played) rather than the 0.25 volume it holds.
        serializer.SaveToMemory(new PartialProfile(UserInfo.CurrentVersion - 1), out buffer);
        File.WriteAllBytes(ProfilePath(7), buffer);
        UserInfo old = UserInfo.Load(7);
        Assert.Equal(1f, old.Options.SoundVolume);
        Assert.Equal(0, old.CareerProgress.MainCurrency);
        Assert.False(old.CareerProgress.InGameTutorialPlayed);
    }

    [Fact]
    public void FinishedRaceUpdatesTheProfileAndAQuitChangesNothing()
    {
        NewProfile(3);
        CareerInfo career = info.User.CareerProgress;
        // A fresh profile in slot 3 starts with babyroom2 locked.
        Assert.False(db.Tracks["babyroom2"].unlocked);

        PlayCareerEvent(0, 0, 0, 41f);
        PlayCareerEvent(0, 0, 3, 45f);
        // Winning (0,0), placing fourth in it again, then winning (0,1) unlocks babyroom2 but not
        // yet Camo, and queues no notification.
        PlayCareerEvent(0, 1, 0, 50f);
        Assert.True(db.Tracks["babyroom2"].unlocked);
        Assert.False(db.Paintjobs.GetPaintjob("Jeep", "Camo").unlocked);
        Assert.False(NotificationSystem.Instance.AnyNotificationScreenPending);

        // Second place in (0,2) completes it, unlocks kitchen1 and the Jeep's Camo paintjob, and
        // queues exactly one notification.
        PlayCareerEvent(0, 2, 1, 0f);

        UserStats stats = info.User.Stats;
        Assert.Equal(400f, stats.distanceRaced);
        // 41 is the first race's lap, and none of the later laps replaces it.
        Assert.Equal(41f, stats.fastestsLaps[0].fastestLapTime);
        // Four prizes in the order played, plus 250 for each of the two coins in each of four
        // races: 2000 + 750 + 2000 + 1500 + 2000 = 8250.
        Assert.Equal(2000 + 750 + 2000 + 1500 + 4 * 2 * 250, career.MainCurrency);
        Assert.True(career.IsEventCompleted(0, 2));
        Assert.True(db.Tracks["kitchen1"].unlocked);
        Assert.True(db.Paintjobs.GetPaintjob("Jeep", "Camo").unlocked);
        NotificationInfo notification = NotificationSystem.Instance.PopNotificationScreen();
        Assert.Equal("New paintjob Camo unlocked for the Jeep", NotificationInfo.ComposeNotificationText(notification));
        Assert.False(NotificationSystem.Instance.AnyNotificationScreenPending);
        int money = career.MainCurrency;
        // The money was saved too, so loading slot 3 again gives the same amount.
        Assert.Equal(money, UserInfo.Load(3).CareerProgress.MainCurrency);

        info.FillRaceInfo(db.Career.GetEvent(1, 0));
        // A quit through the menu must change nothing: distance, money and the event's completion
        // stay as they were, even though the results carry distance, a lap and coins.
        SetResults(RaceFinishReason.QuitThroughMenu, 0, 100f, 30f, 5);
        info.User.UpdateInfoAfterRace();
        Assert.Equal(400f, stats.distanceRaced);
        Assert.Equal(money, career.MainCurrency);
        Assert.False(career.IsEventCompleted(1, 0));
    }

    [Fact]
    public void ReloadedProfileReappliesEarnedUnlocksWithoutNotifications()
    {
        NewProfile(4);
        // Episodes 0 (three events) and 1 (two)
        for (int e = 0; e < 5; ++e)
        {
            // e / 3 and e % 3 walk (0,0), (0,1), (0,2), (1,0) and (1,1), all won.
            PlayCareerEvent(e / 3, e % 3, 0, 0f);
        }
        Assert.Equal(VehicleClass.B, info.User.HighestClassUnlocked);
        // Five pops must yield exactly three notifications, with the other pops returning null.
        Assert.Equal(3, Enumerable.Range(0, 5).Count(i => NotificationSystem.Instance.PopNotificationScreen() != null));

        // After the unlock flags are cleared (garden1 locked again), loading the profile must set
        // them again from its progress without queuing any notification.
        db.ResetUnlocks();
        Assert.False(db.Tracks["garden1"].unlocked);
        UserInfo reloaded = UserInfo.Load(4);
        Assert.True(db.Tracks["garden1"].unlocked);
        Assert.True(db.Paintjobs.GetPaintjob("Jeep", "Camo").unlocked);
        Assert.Equal(VehicleClass.B, reloaded.HighestClassUnlocked);
        Assert.False(NotificationSystem.Instance.AnyNotificationScreenPending);
    }

    [Fact]
    public void SteamStatsMergeLargerValuesAndFastestLapIsUploadedInMilliseconds()
    {
        SteamAPI api = SteamSDK.Instance.API;
        UserInfo user = new UserInfo("Stats", 5);
        user.Stats.distanceRaced = 100f;
        user.Stats.longestJump = 9f;
        user.Save();
        // Saving writes the profile's stats into the test API's StoredStats.
        Assert.Equal(100f, (float)api.StoredStats["stat_distanceRaced"]);

        // Steam values changed behind the profile: on load, the larger value wins for each stat,
        // giving 500 over 100, the saved 9 over 2, and 70 from Steam.
        api.SetStatFloat("stat_distanceRaced", 500f);
        api.SetStatFloat("stat_longestJump", 2f);
        api.SetStatInt("stat_totalMoneySpent", 70);
        UserInfo loaded = UserInfo.Load(5);
        Assert.Equal(500f, loaded.Stats.distanceRaced);
        Assert.Equal(9f, loaded.Stats.longestJump);
        Assert.Equal(70, loaded.Stats.totalMoneySpent);

        info.Players[0].VehicleInfo.VehicleName = "Mustang";
        // Mixed-case level name; the leaderboard below is looked up by its lower-cased form.
        info.LevelName = "BabyRoom2";
        // A 61.2346 s lap is uploaded as 61234.6 ms rounded to 61235, with the car's vehicle index
        // as the entry's extra value.
        SetResults(RaceFinishReason.Finished, 0, 10f, 61.2346f, 0);
        // Updating stats with the results is what posts the lap to the track's leaderboard, under
        // the player's SteamId.
        loaded.Stats.UpdateWithRaceStats(info.Results);
        SteamLeaderboards.Entry entry = api.Leaderboards.GetScores(NGUITrackLeaderboardScreen.LeaderboardName("babyroom2"))[api.SteamId];
        Assert.Equal(61235, entry.score);
        Assert.Equal(db.Vehicles.GetVehicleIndex("Mustang"), entry.extra);
    }

    [Fact]
    public void LocalPlayerCarInfoGoesThroughTheLobby()
    {
        SteamNetworking net = SteamSDK.Instance.API.Networking;
        OnlineLobby lobby = new OnlineLobby(net.CreateLobby(4));
        // A new lobby holds only the local player, who starts clean.
        OnlinePlayerInfo local = lobby.Players.Single();
        Assert.False(local.Dirty);

        local.CarIndex = 3;
        local.PaintjobIndex = 1;
        local.CarColor = Rgb(255, 128, 0);
        // Each of the three setters marks the info dirty until it is written to the lobby.
        Assert.True(local.Dirty);
        local.UpdateLocalPlayerInLobby(lobby);
        Assert.False(local.Dirty);
        // The colour is written as 0-255 byte channels after the car and paintjob indexes.
        Assert.Equal("3,1,255,128,0", net.GetLobbyMemberData(lobby.LobbyId, lobby.PlayerSteamId, "carInfo"));

        OnlinePlayerInfo read = new OnlinePlayerInfo();
        read.SteamId = lobby.PlayerSteamId;
        // A fresh info stays dirty until it is loaded from the lobby. Setting CarIndex to the
        // value it already holds leaves it clean, so only a change marks it dirty.
        Assert.True(read.Dirty);
        read.LoadPlayerInfoFromLobby(lobby);
        Assert.False(read.Dirty);
        Assert.Equal(3, read.CarIndex);
        Assert.Equal(1, read.PaintjobIndex);
        Assert.Equal(Rgb(255, 128, 0), read.CarColor);
        read.CarIndex = 3;
        Assert.False(read.Dirty);
    }

    [Fact]
    public void DeserializerReadsByNameAndReportsWhatIsMissing()
    {
        UserInfo user = new UserInfo("Bits", 9);
        // Both a missing file and a three-byte stream that is not a profile return false.
        Assert.False(BinaryDeserializer.LoadFromFile(user, Path.Combine(Path.GetTempPath(), "no-such-profile.bin")));
        Assert.False(BinaryDeserializer.LoadFromStream(user, new MemoryStream(new byte[] { 1, 200, 7 })));

        // A profile saved without some values reads the rest and keeps the defaults of the missing ones
        byte[] buffer;
        new BinarySerializer().SaveToMemory(new PartialProfile(UserInfo.CurrentVersion), out buffer);
        // False because values are missing, yet name and volume are still read by name. cameraType
        // holds a string, so the camera keeps Far, and skill keeps 0.5.
        Assert.False(BinaryDeserializer.LoadFromStream(user, new MemoryStream(buffer)));
        Assert.Equal("Partial", user.Name);
        Assert.Equal(0.25f, user.Options.SoundVolume);
        Assert.Equal(CameraType.Far, user.Options.PreferredCameraType);
        Assert.Equal(0.5f, user.CareerProgress.Skill);
    }

    /// <summary>
    /// A profile of the given version that holds only its name and some of its options.
    /// </summary>
    class PartialProfile : ISerializable
    {
        int version;

        public PartialProfile(int version)
        {
            this.version = version;
        }

        /// <summary>
        /// Writes the profile's shape, named values in an outer object with a nested options
        /// object, but only version, name and two options; cameraType is given a string.
        /// </summary>
        public void Serialize(IBasicSerializer serializer, string attribName)
        {
            serializer.StartObject(attribName);
            serializer.Serialize("version", version);
            serializer.Serialize("name", "Partial");
            serializer.StartObject("options");
            serializer.Serialize("soundVolume", 0.25f);
            serializer.Serialize("cameraType", "not an int");
            serializer.EndObject("options");
            serializer.EndObject(attribName);
        }

        /// <summary>
        /// Never called by these tests, which only serialize this class.
        /// </summary>
        public bool Deserialize(IBasicDeserializer deserializer)
        {
            return false;
        }
    }
}
