/*
 * Title screen that waits for a start key or for Boost or Start on any of four controllers. It
 * records which input was used as the preferred input type and then moves to the main menu. Each
 * frame it also advances fading and shows the platform connection state and user name.
 */
using UnityEngine;

public class NGUIInitialScreen : NGUIBaseScreen
{
	public UISprite startButton;
	public UISprite enterKey;
	public UILabel steamConnectionLabel;

	public override ScreenType Type
	{
		get { return ScreenType.InitialScreen; }
	}

	// Use this for initialization
	void Start () 
	{
		Init ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateFading ();
		CheckInputsToStart ();

		// The label is optional. When the SDK instance or its API is missing, the status reads as
		// not connected.
		if ( steamConnectionLabel != null )
		{
			bool connected = false;
			string userName = string.Empty;
			if ( SteamSDK.Instance != null && SteamSDK.Instance.API != null )
			{
				SteamAPI api = SteamSDK.Instance.API;
				connected = api.Initialized;
				userName = api.UserName;
			}

			if ( connected )
			{
				steamConnectionLabel.text = "Steam Status: Connected. User: " + userName;
				steamConnectionLabel.color = Color.green;
			}
			else
			{
				steamConnectionLabel.text = "Steam Status: Not Connected";
				steamConnectionLabel.color = Color.red;
			}
		}
	}

	public override void PostActivation ()
	{
		SetCareerBackground (false);
	}

	private void CheckInputsToStart()
	{
		bool startButtonPressed = false;
		// Checks run in order, so the keyboard wins over controller 1, which wins over controller
		// 2, and so on. GetKey and GetButton report true on every frame the input is held.
		if ( Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.KeypadEnter))
		{
			GameSetupInfo.Instance.User.Options.PreferredInputType = InputType.Keyboard;
			startButtonPressed = true;
		}
		else if ( Input.GetButton("Boost1") || Input.GetButton("Start1") )
		{
			GameSetupInfo.Instance.User.Options.PreferredInputType = InputType.Controller1;
			startButtonPressed = true;
		}
		else if ( Input.GetButton("Boost2") || Input.GetButton("Start2") )
		{
			GameSetupInfo.Instance.User.Options.PreferredInputType = InputType.Controller2;
			startButtonPressed = true;
		}
		else if ( Input.GetButton("Boost3") || Input.GetButton("Start3") )
		{
			GameSetupInfo.Instance.User.Options.PreferredInputType = InputType.Controller3;
			startButtonPressed = true;
		}
		else if ( Input.GetButton("Boost4") || Input.GetButton("Start4") )
		{
			GameSetupInfo.Instance.User.Options.PreferredInputType = InputType.Controller4;
			startButtonPressed = true;
		}

		// Skipped while FadingOut is set, so a held key does not trigger the screen change again
		// during a fade.
		if ( startButtonPressed && !FadingOut )
		{
			menuManager.ChangeScreen(ScreenType.MainMenu);

			// Start updatating UGC files in the background
			UGCFilesUpdater.Instance.StartUpdatingUGCFiles();
		}
	}
}
