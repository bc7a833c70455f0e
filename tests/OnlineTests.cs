/*
 * Tests for online play that drive the menu from its main screen into the online search, then
 * advance the engine loop and check the menu screen, the OnlineManager's state and lobby, and what
 * the Steam networking API reports. StartOnlineSearch has to run first: it loads the menu level
 * and sets the menu field that the rest of the tests read. Remote members are added straight
 * through the Steam API under RemoteId. EngineLoop.Run takes seconds, and each Click also runs one
 * second, so the countdown checks below count these up.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTest
{
	/// <summary>
	/// Steam id of the remote member that the tests add to lobbies; once the local player leaves,
	/// the exit test expects it to own the lobby.
	/// </summary>
	const ulong RemoteId = 42;

	MenuManager menu;

	static SteamNetworking Steam { get { return SteamSDK.Instance.API.Networking; } }

	static string Text(string key) { return Localization.instance.Get(key); }

	// The menu on its main menu, then the online search started as its Online item does.
	void StartOnlineSearch()
	{
		GameSetupInfo.Instance.Results.FinishReason = RaceFinishReason.QuitThroughMenu;
		MenuLevel.Register();
		Application.LoadLevel(MenuLevel.Name);
		// The menu is looked up right after the level load, before any frame runs; every later
		// screen change and check goes through this field.
		menu = (MenuManager)Object.FindObjectOfType(typeof(MenuManager));
		EngineLoop.Run(1);
		menu.ChangeScreen(ScreenType.MainMenu);
		EngineLoop.Run(1);
		menu.ChangeScreen(ScreenType.OnlineMessage);
	}

	NGUIOnlineLobbyScreen OpenLobby()
	{
		StartOnlineSearch();
		// Two seconds must be enough for the search to reach the lobby screen; the cast below
		// relies on the assert passing.
		EngineLoop.Run(2);
		Assert.Equal(ScreenType.LobbyScreen, menu.CurrentScreenType);
		return (NGUIOnlineLobbyScreen)menu.CurrentScreen;
	}

	static void Click(Component widget)
	{
		// Sends the same OnClick message a click would, then runs a second so the screen changes
		// it causes show up in the checks.
		widget.gameObject.SendMessage("OnClick");
		EngineLoop.Run(1);
	}

	[Fact]
	public void WithNoLobbyAboutOneIsCreatedAndCancelReturnsToTheMainMenu()
	{
		StartOnlineSearch();
		// Steps in 0.02 s frames until the search gives up looking and starts creating a lobby;
		// the loop never ends if that state is never reached.
		while ( OnlineManager.Instance.State != OnlineState.CreatingLobby )
		{
			EngineLoop.Step(0.02f);
		}
		NGUIOnlineMessageScreen message = (NGUIOnlineMessageScreen)menu.CurrentScreen;
		Assert.Equal("Creating a new lobby since no suitable one was found", message.smallTextLabel.text);
		Click(message.cancelButton);
		Assert.Equal(ScreenType.MainMenu, menu.CurrentScreenType);
		Assert.Equal(OnlineState.Idle, OnlineManager.Instance.State);
		// Cancelling while the lobby is being created leaves no lobby listed.
		Assert.Empty(Steam.RequestLobbyList());

		NGUIOnlineLobbyScreen screen = OpenLobby();
		OnlineLobby lobby = OnlineManager.Instance.Lobby;
		Assert.True(lobby.IsOwner);
		Assert.Equal(new[] { lobby.LobbyId }, Steam.RequestLobbyList());
		Assert.True(GameDatabase.Instance.Tracks[lobby.Track].unlocked);
		Assert.Equal(SteamSDK.Instance.API.UserName, screen.playerNames[0].text);
		Assert.Equal("-", screen.playerNames[1].text);
	}

	[Fact]
	public void TheSearchJoinsTheFullestLobbyWithRoomAndTheMemberLoadsTheRaceWhenTheCountdownEnds()
	{
		// A lobby of a remote owner, with 10 seconds left on its countdown.
		ulong lobbyId = Steam.CreateLobby(OnlineManager.MaxLobbyMembers);
		Steam.SetLobbyData(lobbyId, OnlineLobby.LobbyTrackKey, "babyroom1");
		Steam.SetLobbyData(lobbyId, OnlineLobby.LobbyTimerKey, "10");
		Steam.AddLobbyMember(lobbyId, RemoteId, "Remote");
		// The test's own user leaves, so the remote member becomes the lobby owner that the search
		// then finds and joins.
		Steam.LeaveLobby(lobbyId);

		NGUIOnlineLobbyScreen screen = OpenLobby();
		OnlineLobby lobby = OnlineManager.Instance.Lobby;
		Assert.Equal(lobbyId, lobby.LobbyId);
		Assert.False(lobby.IsOwner);
		Assert.Equal(1, lobby.GetLocalPlayerIndex());
		Assert.Equal(new[] { "Remote", SteamSDK.Instance.API.UserName }, screen.playerNames.Take(2).Select(label => label.text));
		Assert.Equal("8", screen.countdownLabel.text);

		RaceLevel.Register();
		// From the shown 8 seconds, 7 seconds leave the member still in the lobby; 2 more take it
		// past zero and into the race.
		EngineLoop.Run(7);
		Assert.Equal(ScreenType.LobbyScreen, menu.CurrentScreenType);
		EngineLoop.Run(2);
		Assert.Equal(OnlineState.InRace, OnlineManager.Instance.State);
		Assert.Equal("babyroom1", Application.loadedLevelName);
		Assert.Equal(InputType.Online, GameSetupInfo.Instance.Players[0].InputType);
	}

	[Fact]
	public void LobbyScreenSendsCarChangesShowsPlayersAndCountdownAndLeaving()
	{
		NGUIOnlineLobbyScreen screen = OpenLobby();
		OnlineLobby lobby = OnlineManager.Instance.Lobby;
		OnlinePlayerInfo local = lobby.Players[0];
		Assert.Equal(NGUIMainMenuScreen.SceneIndexForMainMenu, menu.SceneController.SceneIndex);
		// Each of the four clicks below runs one second, so after 21 more seconds the countdown
		// goes from 28 to 3.
		Assert.Equal("28", screen.countdownLabel.text);
		Assert.Equal(Text("Accepting_New_Players"), screen.infoLabel.text);

		Click(screen.nextCarButton);
		Click(screen.colorButton);
		Assert.Equal(new[] { 1, 0 }, new[] { local.CarIndex, local.PaintjobIndex });
		Assert.Equal(Text("Beetle"), screen.playerCars[0].text);
		// The first two fields match CarIndex 1 and PaintjobIndex 0.
		Assert.Equal("1,0,0,0,255", Steam.GetLobbyMemberData(lobby.LobbyId, lobby.PlayerSteamId, "carInfo"));

		// Back to the Jeep, whose second paintjob is now unlocked.
		GameDatabase.Instance.Paintjobs.GetPaintjob("Jeep", "Camo").unlocked = true;
		Click(screen.prevCarButton);
		Click(screen.paintjobButton);
		// Unlocks live on the shared GameDatabase singleton, so the Camo unlock is undone before
		// the test goes on.
		GameDatabase.Instance.Paintjobs.ResetUnlocks();
		Assert.Equal("0,1,0,0,255", Steam.GetLobbyMemberData(lobby.LobbyId, lobby.PlayerSteamId, "carInfo"));

		// A player joins with a Mustang.
		Steam.AddLobbyMember(lobby.LobbyId, RemoteId, "Remote");
		Steam.SetLobbyMemberData(lobby.LobbyId, RemoteId, "carInfo", "2,0,255,0,0");
		EngineLoop.Step(0.02f);
		Assert.Equal(new[] { "Remote", Text("Mustang") }, new[] { screen.playerNames[1].text, screen.playerCars[1].text });

		EngineLoop.Run(21);
		Assert.Equal(Text("Countdown"), screen.infoLabel.text);
		Assert.Equal("3", screen.countdownLabel.text);

		Click(screen.exitButton);
		Assert.Equal(ScreenType.MainMenu, menu.CurrentScreenType);
		Assert.Null(OnlineManager.Instance.Lobby);
		// Leaving hands ownership of the lobby to the remaining member.
		Assert.Equal(RemoteId, Steam.GetLobbyOwner(lobby.LobbyId));
	}

	[Fact]
	public void WhenTheCountdownEndsTheOwnerFillsTheRaceFromTheLobbyAndLoadsItsTrack()
	{
		OpenLobby();
		OnlineLobby lobby = OnlineManager.Instance.Lobby;
		Steam.AddLobbyMember(lobby.LobbyId, RemoteId, "Remote");
		RaceLevel.Register();
		EngineLoop.Run(31);

		GameSetupInfo setup = GameSetupInfo.Instance;
		Assert.Equal(lobby.Track, Application.loadedLevelName);
		Assert.Equal(GameType.Online, setup.GameType);
		Assert.Equal(new[] { SteamSDK.Instance.API.UserName, "Remote" }, setup.Players.Take(2).Select(player => player.Name));
		Assert.Equal(InputType.Online, setup.Players[1].InputType);
		// Players holds 8 entries although the lobby has two members, and the RaceManager gets
		// that same count.
		Assert.Equal(8, setup.Players.Count);
		Assert.Equal(8, ((RaceManager)Object.FindObjectOfType(typeof(RaceManager))).NumPlayers);
	}
}
