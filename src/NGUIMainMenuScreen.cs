/*
 * Main menu screen that turns the selected menu entry into a game mode in the shared setup info
 * plus a screen change, and keeps the main menu scene loaded. Start wires the selection event,
 * adds an FPS calculator when a label is assigned, and locks entry 2 when no platform user id is
 * available. Update advances fading, reads input unless fading out, and watches for Ctrl+F2 to
 * start a stats-gathering race.
 */
using UnityEngine;

public class NGUIMainMenuScreen : NGUIBaseScreen 
{
	public const int SceneIndexForMainMenu = 0;
	public UISelectMainMenuOption mainMenuControl;

	public UILabel fpsLabel;
	private FPSCalculator fpsCalc;

	public override ScreenType Type
	{
		get { return ScreenType.MainMenu; }
	}

	// Use this for initialization
	void Start () 
	{
		Init ();

		mainMenuControl.onElementSelected += this.OnElementSelected;

		if ( fpsLabel != null )
		{
			fpsCalc = gameObject.AddComponent<FPSCalculator>();
			// The calculator is attached to this object, and the label starts hidden.
			fpsLabel.enabled = false;
		}

		if ( (SteamSDK.Instance == null) || 
			 (SteamSDK.Instance.API == null) || 
			 (SteamSDK.Instance.API.SteamId == 0) )
		{
			// Entry 2 dispatches to OnOnline below, so online play is locked when the SDK, its API
			// or a nonzero user id is missing.
			mainMenuControl.locked[2] = true;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		UpdateFading();

		if ( !fadingOut )
		{
			UpdateInputs();
		}

		// Ctrl+F2 is checked even while fading; the stats race starts on the frame F2 goes down.
		if ( Input.GetKeyDown(KeyCode.F2) && 
			(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) )
		{
			RunStatsGathering();
		}
	}

	public override void PostActivation ()
	{
		SetCareerBackground(false);

		// Make sure the car is loaded on the garage
		menuManager.SceneController.LoadUserCar();
	}

	public override bool ChangeSceneIndex(ref int sceneIndex)
	{
		//We always want this screen to end with the main menu scene loaded
		sceneIndex = SceneIndexForMainMenu;
		return true;
	}

		
	private void RunStatsGathering()
	{
		// Setup info is generated before StartRace so that the race starts with the
		// stats-gathering configuration.
		GameSetupInfo.Instance.GenerateStatsGatheringSetupInfo();
		menuManager.StartRace();
	}

	public void OnElementSelected(GameObject obj)
	{
		// Ignores selections during a fade-out, so a second press cannot start another screen
		// change.
		if ( fadingOut )
		{
			return;
		}

		int index = mainMenuControl.SelectedItem;
		// The index order must match the order of entries in mainMenuControl; locked[2] in Start
		// relies on the same order.
		switch ( index )
		{
			case 0:	OnCareer(null);			break;
			case 1:	OnQuickRace(null);		break;
			case 2: OnOnline(null); 		break;
			case 3: OnTrackEditor(null);  	break;
			case 4:	OnOptions(null);		break;
			case 5: OnExtras(null);			break;
			case 6: OnExitGame(null);		break;

			default:
			DebugUtils.Assert( false, "Invalid item index! " + index + " (" + mainMenuControl.SelectedElemName + ")");
			break;
		}		
	}

	private void OnCareer(GameObject go)
	{
		GameSetupInfo info = GameSetupInfo.Instance;
		
		// GameType is set before the branch, so both the tutorial question and the direct path
		// carry Career; the question screen is given CareerMain as the screen to continue to.
		info.GameType = GameType.Career;
		
		// Check if we need to play in-game tutorial
		if( !info.User.CareerProgress.InGameTutorialPlayed )
		{
			menuManager.ShowPlayTutorialQuestion( ScreenType.CareerMain );
		}
		else
		{
			menuManager.ChangeScreen(ScreenType.CareerMain);
		}
	}

	private void OnQuickRace(GameObject go)
	{
		GameSetupInfo info = GameSetupInfo.Instance;
		
		info.GameType = GameType.QuickRace;

		// Check if we need to play in-game tutorial
		if( !info.User.CareerProgress.InGameTutorialPlayed )
		{
			menuManager.ShowPlayTutorialQuestion( ScreenType.SelectTrack );
		}
		else
		{
			menuManager.ChangeScreen(ScreenType.SelectTrack);
		}		
	}

	private void OnOnline(GameObject go)
	{
		GameSetupInfo info = GameSetupInfo.Instance;
		
		info.GameType = GameType.Online;
		// Online play fixes RaceType to Race before the online message screen is shown.
		info.RaceType = RaceType.Race;
		menuManager.ChangeScreen(ScreenType.OnlineMessage);
	}
	
	private void OnTrackEditor(GameObject go)
	{
		GameSetupInfo info = GameSetupInfo.Instance;
		
		info.GameType = GameType.TrackEditor;
		menuManager.ChangeScreen(ScreenType.TrackEditorMain);
	}

	private void OnOptions(GameObject go)
	{
		menuManager.ChangeScreen(ScreenType.Options);
	}

	private void OnExtras(GameObject go)
	{
		menuManager.ChangeScreen(ScreenType.Extras);
	}

	private void OnExitGame(GameObject go)
	{
		menuManager.ChangeScreen(ScreenType.ConfirmExit);
	}
}
