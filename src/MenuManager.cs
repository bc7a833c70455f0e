using UnityEngine;

/// <summary>
/// Holds the menu level's screens and shows one at a time. The first time the menu starts in a run
/// it loads the user's profile; coming back from a finished race it opens on the race results.
/// </summary>
public class MenuManager : MonoBehaviour
{
	public NGUIBaseScreen[] screens;
	public MenusSceneController sceneController;

	private static bool profileLoaded = false;

	private NGUIBaseScreen currentScreen;
	private ScreenType nextScreenType;
	private ScreenType screenAfterQuestion;

	public MenusSceneController SceneController
	{
		get { return sceneController; }
	}

	public ScreenType CurrentScreenType { get; private set; }

	/// <summary>
	/// Null while the current type has no screen here.
	/// </summary>
	public NGUIBaseScreen CurrentScreen
	{
		get { return currentScreen; }
	}

	void Start()
	{
		GameSetupInfo info = GameSetupInfo.Instance;
		ScreenType firstScreen = ScreenType.InitialScreen;
		if ( !profileLoaded )
		{
			info.User = UserInfo.Load(0);
			profileLoaded = true;
		}
		else if ( info.Results.FinishReason == RaceFinishReason.Finished )
		{
			firstScreen = ScreenType.RaceResults;
		}

		foreach ( NGUIBaseScreen screen in screens )
		{
			screen.gameObject.SetActive(false);
		}
		ShowScreen(firstScreen);
	}

	/// <summary>
	/// The current screen fades out first; the new one is shown when the fade ends.
	/// </summary>
	public void ChangeScreen(ScreenType screen)
	{
		nextScreenType = screen;
		if ( currentScreen != null )
		{
			if ( !currentScreen.FadingOut )
			{
				currentScreen.FadeOut();
			}
		}
		else
		{
			ShowScreen(screen);
		}
	}

	public void OnScreenFadedOut(NGUIBaseScreen screen)
	{
		if ( screen == currentScreen )
		{
			ShowScreen(nextScreenType);
		}
	}

	public void ShowPlayTutorialQuestion(ScreenType nextScreen)
	{
		screenAfterQuestion = nextScreen;
		ChangeScreen(ScreenType.Question);
	}

	public void OnPlayTutorialAnswered(bool yes)
	{
		if ( yes )
		{
			GameSetupInfo.Instance.GenerateTutorialSetupInfo();
			StartRace();
		}
		else
		{
			ChangeScreen(screenAfterQuestion);
		}
	}

	public void StartRace()
	{
		Application.LoadLevel(GameSetupInfo.Instance.LevelName);
	}

	private NGUIBaseScreen FindScreen(ScreenType type)
	{
		foreach ( NGUIBaseScreen screen in screens )
		{
			if ( screen.Type == type )
			{
				return screen;
			}
		}
		return null;
	}

	private void ShowScreen(ScreenType type)
	{
		// Pending notifications are shown before the career screen, one each time.
		if ( type == ScreenType.CareerMain && NotificationSystem.Instance.AnyNotificationScreenPending )
		{
			type = ScreenType.Notification;
		}

		if ( currentScreen != null )
		{
			currentScreen.DeactivateScreen();
			currentScreen.gameObject.SetActive(false);
		}

		CurrentScreenType = type;
		currentScreen = FindScreen(type);
		if ( currentScreen != null )
		{
			currentScreen.gameObject.SetActive(true);
			currentScreen.ActivateScreen();

			int sceneIndex = sceneController.SceneIndex;
			if ( currentScreen.ChangeSceneIndex(ref sceneIndex) )
			{
				sceneController.ChangeScene(sceneIndex);
			}
		}
	}
}
