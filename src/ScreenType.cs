/// <summary>
/// Every menu screen the menu manager can change to. Some have no screen in this code: changing to
/// them makes them current with nothing shown.
/// </summary>
public enum ScreenType
{
	InitialScreen = 0,
	MainMenu,
	CareerMain,
	SelectTrack,
	SelectCar,
	LoadCustomTrack,
	TrackEditorMain,
	Options,
	GraphicsSettings,
	Extras,
	ConfirmExit,
	Notification,
	OnlineMessage,
	LobbyScreen,
	RaceResults,
	Question
}
