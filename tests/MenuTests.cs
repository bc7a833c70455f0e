/*
 * Drives the menu level through MenuManager screen changes, key presses, button clicks and pad
 * buttons, then checks the current screen, its labels, the loaded level and the saved options.
 * LoadMenu sets the last race's finish reason before loading, so the menu can start on the screen
 * a returning race would reach. Each interaction ends with Settle, which allows time for a fade
 * out and a fade in, so each assert sees the screen that the action led to. The menu field holds
 * the manager of the most recently loaded menu and is used by the helpers.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Replaced on every LoadMenu, so after a reload it always refers to the new level's manager.
	/// </summary>
	MenuManager menu;

	// Any start but the first comes back from a race; this one was quit unless told otherwise.
	MenuManager LoadMenu(RaceFinishReason lastRace = RaceFinishReason.QuitThroughMenu)
	{
		// The reason is set before loading; Finished makes the menu open on the race results
		// screen.
		GameSetupInfo.Instance.Results.FinishReason = lastRace;
		MenuLevel.Register();
		Application.LoadLevel(MenuLevel.Name);
		menu = (MenuManager)Object.FindObjectOfType(typeof(MenuManager));
		Settle();
		return menu;
	}

	T Open<T>(ScreenType type) where T : NGUIBaseScreen
	{
		// The menu is reloaded on every call, so each Open starts from a freshly loaded level.
		LoadMenu();
		menu.ChangeScreen(type);
		Settle();
		Assert.Equal(type, menu.CurrentScreenType);
		return (T)menu.CurrentScreen;
	}

	// Long enough for a fade out and a fade in.
	static void Settle()
	{
		// Three fade times in 0.05 s steps; if FadeTime were 0.5, that would be 1.5 s, or 30
		// steps.
		EngineLoop.Run(3 * NGUIBaseScreen.FadeTime, 0.05f);
	}

	static void Press(KeyCode key)
	{
		// The key is held for exactly one step, so the screen sees one press.
		Input.SetKey(key, true);
		EngineLoop.Step(0.05f);
		Input.SetKey(key, false);
		Settle();
	}

	static void Click(Component widget)
	{
		// Sends the same OnClick message an NGUI button receives, then waits for any screen
		// change.
		widget.gameObject.SendMessage("OnClick");
		Settle();
	}

	[Fact]
	public void InitialScreenShowsSteamAndStartsWithTheDevicePressed()
	{
		NGUIInitialScreen screen = Open<NGUIInitialScreen>(ScreenType.InitialScreen);
		Assert.Equal("Steam Status: Connected. User: " + SteamSDK.Instance.API.UserName, screen.steamConnectionLabel.text);

		// Steam is switched off, and the label updates on the next step.
		SteamSDK.SetOn(false);
		EngineLoop.Step(0.05f);
		Assert.Equal("Steam Status: Not Connected", screen.steamConnectionLabel.text);

		// Pressing Start on the second pad leads on to the main menu and records that pad as the
		// preferred input.
		Input.SetButton("Start2", true);
		EngineLoop.Step(0.05f);
		Input.SetButton("Start2", false);
		Settle();
		Assert.Equal(ScreenType.MainMenu, menu.CurrentScreenType);
		Assert.Equal(InputType.Controller2, GameSetupInfo.Instance.User.Options.PreferredInputType);
	}

	void SelectMainMenuItem(NGUIMainMenuScreen screen, int item)
	{
		// Down is pressed until the selection reaches the item, then Return activates it.
		while ( screen.mainMenuControl.SelectedItem != item )
		{
			Press(KeyCode.DownArrow);
		}
		Press(KeyCode.Return);
	}

	[Fact]
	public void MainMenuItemsLeadToTheirScreensAndAskForTheTutorial()
	{
		NGUIMainMenuScreen screen = Open<NGUIMainMenuScreen>(ScreenType.MainMenu);
		// With the tutorial marked as played, Career and Quick race go straight to their screens
		// without asking first.
		GameSetupInfo.Instance.User.CareerProgress.InGameTutorialPlayed = true;
		ScreenType[] expected = { ScreenType.CareerMain, ScreenType.SelectTrack, ScreenType.LobbyScreen, ScreenType.TrackEditorMain,
			ScreenType.Options, ScreenType.Extras, ScreenType.ConfirmExit };
		for ( int item = 0; item < expected.Length; item++ )
		{
			// Each pass returns to the main menu first, since the previous item left it.
			menu.ChangeScreen(ScreenType.MainMenu);
			Settle();
			SelectMainMenuItem(screen, item);
			Assert.Equal(expected[item], menu.CurrentScreenType);
		}
		OnlineManager.Instance.CancelCurrentOperation();	// leaves the lobby Online made

		// Without Steam, Online is locked.
		SteamSDK.SetOn(false);
		screen = Open<NGUIMainMenuScreen>(ScreenType.MainMenu);
		// Item 2 is Online; with Steam off, choosing it leaves the main menu showing.
		SelectMainMenuItem(screen, 2);
		Assert.Equal(ScreenType.MainMenu, menu.CurrentScreenType);

		// Before the tutorial is played, Career asks first: no goes on to the career screen.
		GameSetupInfo.Instance.User.CareerProgress.InGameTutorialPlayed = false;
		SelectMainMenuItem(screen, 0);
		NGUIQuestionScreen question = (NGUIQuestionScreen)menu.CurrentScreen;
		Click(question.noButton);
		Assert.Equal(ScreenType.CareerMain, menu.CurrentScreenType);

		// Quick race asks too: yes loads the tutorial level.
		RaceLevel.Register();
		screen = Open<NGUIMainMenuScreen>(ScreenType.MainMenu);
		SelectMainMenuItem(screen, 1);
		((NGUIQuestionScreen)menu.CurrentScreen).yesButton.gameObject.SendMessage("OnClick");
		Assert.Equal(GameType.Tutorial, GameSetupInfo.Instance.GameType);
		Assert.Equal("babyroom3", Application.loadedLevelName);

		// Ctrl+F2 starts the stats-gathering race.
		Open<NGUIMainMenuScreen>(ScreenType.MainMenu);
		// Both keys are held for one step, which loads the stats-gathering race on test_track.
		Input.SetKey(KeyCode.LeftControl, true);
		Input.SetKey(KeyCode.F2, true);
		EngineLoop.Step(0.05f);
		Input.SetKey(KeyCode.LeftControl, false);
		Input.SetKey(KeyCode.F2, false);
		Assert.Equal(RaceType.StatsGathering, GameSetupInfo.Instance.RaceType);
		Assert.Equal("test_track", Application.loadedLevelName);
	}

	[Fact]
	public void OptionsTabsSwitchAndBackSavesAndAppliesGraphics()
	{
		NGUIOptionsScreen options = Open<NGUIOptionsScreen>(ScreenType.Options);
		OptionsGameTab gameTab = options.GetComponentsInChildren<OptionsGameTab>(true)[0];
		NGUIGraphicsSettingsScreen graphics = options.GetComponentsInChildren<NGUIGraphicsSettingsScreen>(true)[0];
		Assert.True(gameTab.gameObject.activeSelf && gameTab.Active && !graphics.gameObject.activeSelf);

		// The graphics button switches tabs: the graphics screen becomes active and the game tab
		// is hidden.
		Click(options.graphicSettingsButton);
		Assert.True(graphics.gameObject.activeSelf && graphics.Active && !gameTab.gameObject.activeSelf);

		int quality = QualitySettings.GetQualityLevel();
		int reflections = GameSetupInfo.Instance.User.Options.CustomQualitySettings.ReflectionsQualityLevel;
		// Each click moves its setting up one and wraps around, so the expected values are taken
		// modulo the number of levels.
		Click(graphics.qualityButton);
		Click(graphics.reflectionsQualityButton);
		GameSetupInfo.Instance.User.Options.SoundVolume = 0.25f;
		// Leaving with Escape applies the quality level and saves the profile, including both the
		// sound volume set directly and the graphics settings.
		Press(KeyCode.Escape);
		Assert.Equal(ScreenType.MainMenu, menu.CurrentScreenType);
		Assert.Equal((quality + 1) % QualitySettings.names.Length, QualitySettings.GetQualityLevel());
		// The saved profile holds the graphics tab's settings too.
		OptionsInfo saved = UserInfo.Load(0).Options;
		Assert.Equal(0.25f, saved.SoundVolume);
		Assert.Equal((reflections + 1) % CustomQualitySettings.ReflectionsLevelNames.Length, saved.CustomQualitySettings.ReflectionsQualityLevel);
	}

	[Fact]
	public void GraphicsSettingsCycleBothWaysAndApplyOnLeaving()
	{
		NGUIOptionsScreen options = Open<NGUIOptionsScreen>(ScreenType.Options);
		NGUIGraphicsSettingsScreen graphics = options.GetComponentsInChildren<NGUIGraphicsSettingsScreen>(true)[0];
		Click(options.graphicSettingsButton);
		UILabel resolution = graphics.resolutionButton.GetComponentInChildren<UILabel>();
		UILabel quality = graphics.qualityButton.GetComponentInChildren<UILabel>();
		UILabel reflections = graphics.reflectionsQualityButton.GetComponentInChildren<UILabel>();
		Resolution[] resolutions = Screen.resolutions;
		string[] levels = QualitySettings.names;
		int level = QualitySettings.GetQualityLevel();
		int reflection = (GameSetupInfo.Instance.User.Options.CustomQualitySettings.ReflectionsQualityLevel + 1) % CustomQualitySettings.ReflectionsLevelNames.Length;

		// Index of the current screen size in the resolution list; the left arrow on the first row
		// moves back one and wraps, so with 5 resolutions at index 0 it goes to index 4.
		int current = System.Array.FindIndex(resolutions, r => r.width == Screen.width && r.height == Screen.height);
		Press(KeyCode.LeftArrow);
		Resolution previous = resolutions[(current + resolutions.Length - 1) % resolutions.Length];
		Assert.Equal(previous.width + " x " + previous.height, resolution.text);
		// Down moves to the quality row; one right and two lefts leave the level one below where
		// it started, wrapping around at zero.
		Press(KeyCode.DownArrow);
		Press(KeyCode.RightArrow);
		Assert.Equal(levels[(level + 1) % levels.Length], quality.text);
		Press(KeyCode.LeftArrow);
		Press(KeyCode.LeftArrow);
		Assert.Equal(levels[(level + levels.Length - 1) % levels.Length], quality.text);
		Click(graphics.reflectionsQualityButton);
		Assert.Equal(CustomQualitySettings.ReflectionsLevelNames[reflection], reflections.text);

		// Leaving applies the chosen resolution, quality level and reflection setting.
		Press(KeyCode.Escape);
		Assert.Equal(previous.width, Screen.width);
		Assert.Equal((level + levels.Length - 1) % levels.Length, QualitySettings.GetQualityLevel());
		Assert.Equal(reflection, GameSetupInfo.Instance.User.Options.CustomQualitySettings.ReflectionsQualityLevel);
	}

	[Fact]
	public void LoadCustomTrackListsLocalThenDownloadedTracks()
	{
		string local = LevelSerializer.GetTracksDir();
		string downloaded = UGCFilesUpdater.GetUGCTracksDir();
		// Both track folders are emptied first, so the list starts with no files.
		foreach ( string file in Directory.GetFiles(local).Concat(Directory.GetFiles(downloaded)) )
		{
			File.Delete(file);
		}
		NGUILoadCustomTrackScreen screen = Open<NGUILoadCustomTrackScreen>(ScreenType.LoadCustomTrack);
		UIButton[] slots = screen.filesListGrid.GetComponentsInChildren<UIButton>();
		// With no tracks, every slot and the load button are disabled.
		Assert.All(slots, slot => Assert.False(slot.isEnabled));
		Assert.False(screen.loadSelectedTrack.isEnabled);

		// The .txt file is left off the list, while the upper-case .TRACK file in the subscribed
		// item is listed with the downloaded tracks. Local tracks come first, and the first is
		// selected on opening; spare slots read <empty>.
		File.WriteAllText(Path.Combine(local, "mine.track"), "");
		File.WriteAllText(Path.Combine(local, "notes.txt"), "");
		string item = Path.Combine(Path.GetTempPath(), "ugc-item");
		Directory.CreateDirectory(item);
		File.WriteAllText(Path.Combine(item, "shared.TRACK"), "");
		SteamSDK.Instance.API.UGC.Subscribe(item);
		UGCFilesUpdater.Instance.StartUpdatingUGCFiles();
		menu.ChangeScreen(ScreenType.MainMenu);
		Settle();
		menu.ChangeScreen(ScreenType.LoadCustomTrack);
		Settle();
		Assert.Equal(new[] { "mine.track", "shared.TRACK", "<empty>" }, slots.Select(slot => slot.GetComponentInChildren<UILabel>().text));
		Assert.Equal("mine.track", GameSetupInfo.Instance.TrackInfo.filename);

		// Moving down selects the downloaded track, which is flagged as downloaded, and Return
		// leads to car selection with the custom track scene as the level.
		Press(KeyCode.DownArrow);
		Assert.Equal("shared.TRACK", GameSetupInfo.Instance.TrackInfo.filename);
		Assert.True(GameSetupInfo.Instance.TrackInfo.isDownloaded);
		Press(KeyCode.Return);
		Assert.Equal(ScreenType.SelectCar, menu.CurrentScreenType);
		Assert.Equal("CustomTrackScene", GameSetupInfo.Instance.LevelName);

		// A longer list gets clones of the last slot, which take clicks as the others do.
		File.WriteAllText(Path.Combine(local, "second.track"), "");
		File.WriteAllText(Path.Combine(local, "third.track"), "");
		menu.ChangeScreen(ScreenType.LoadCustomTrack);
		Settle();
		// Three local tracks now come before the downloaded one, so slot 3 is a cloned slot and
		// its click selects the downloaded track.
		Click(screen.filesListGrid.GetComponentsInChildren<UIButton>()[3]);
		Assert.Equal("shared.TRACK", GameSetupInfo.Instance.TrackInfo.filename);
	}

	[Fact]
	public void NotificationScreenShowsEachPendingNotificationBeforeTheCareer()
	{
		LoadMenu();
		NotificationSystem.Instance.PushTrackUnlockedNotification("test_track");
		NotificationSystem.Instance.PushCarClassUnlockedNotification(VehicleClass.B);
		// Going to the career shows the pending notifications first, in the order they were
		// pushed, one per Return.
		menu.ChangeScreen(ScreenType.CareerMain);
		Settle();
		NGUINotificationScreen screen = (NGUINotificationScreen)menu.CurrentScreen;
		Assert.Equal("New track unlocked: " + Localization.instance.Get("Track_Test"), screen.notificationLabel.text);

		Press(KeyCode.Return);
		Assert.Equal(ScreenType.Notification, menu.CurrentScreenType);
		Assert.Equal("Class B cars unlocked!", screen.notificationLabel.text);
		Press(KeyCode.Return);
		Assert.Equal(ScreenType.CareerMain, menu.CurrentScreenType);
	}

	[Fact]
	public void RaceResultsShowTheFinishedRaceAndGoBack()
	{
		LoadMenu();
		GameSetupInfo info = GameSetupInfo.Instance;
		info.FillQuickRaceInfo();
		info.LevelName = "test_track";
		info.GameType = GameType.Career;
		info.RaceType = RaceType.Race;
		info.Results.Reset(info);
		// Positions are stored from 0, so 1 is shown as 2nd; 83.456 s is shown as 01:23.45, and 4
		// coins show 1000 money.
		info.Results.FinishingPositions[0] = 1;
		info.Results.PlayerTime = 83.456f;
		info.Results.NumCoinsCollected = 4;
		info.Results.PlayerScore = 7;

		LoadMenu(RaceFinishReason.Finished);
		NGUIRaceResultsScreen screen = (NGUIRaceResultsScreen)menu.CurrentScreen;
		Assert.Equal(ScreenType.RaceResults, menu.CurrentScreenType);
		Assert.Equal(new[] { "Race", Localization.instance.Get("Track_Test"), "2", "01:23.45", "7", "4", "1000" },
			new[] { screen.eventTypeLabel, screen.levelNameLabel, screen.finishingPosLabel, screen.raceTimeNumLabel,
				screen.pointsGrantedLabel, screen.numCoinsLabel, screen.moneyCoinsLabel }.Select(label => label.text));
		Assert.Equal(CareerInfo.GetMoneyReward(info).ToString(), screen.totalMoneyLabel.text);

		// Clearing pending notifications lets Escape go straight to the career screen rather than
		// to a notification.
		while ( NotificationSystem.Instance.AnyNotificationScreenPending )
		{
			NotificationSystem.Instance.PopNotificationScreen();
		}
		Press(KeyCode.Escape);
		Assert.Equal(ScreenType.CareerMain, menu.CurrentScreenType);

		// Results from a quick race lead back to the main menu instead.
		info.GameType = GameType.QuickRace;
		menu.ChangeScreen(ScreenType.RaceResults);
		Settle();
		Press(KeyCode.Escape);
		Assert.Equal(ScreenType.MainMenu, menu.CurrentScreenType);
	}
}
