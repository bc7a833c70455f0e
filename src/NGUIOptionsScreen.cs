/*
 * Hosts the option tabs as child screens and switches between them, tinting and raising the
 * focused tab's button. Start collects the tab screens, their background sprites and buttons into
 * arrays indexed by OptionTabs; PostActivation runs each tab's own PostActivation and then shows
 * the game tab. Leaving applies graphics changes if that tab is open, saves the user and returns
 * to the main menu.
 */
using UnityEngine;
using FSMExtension;

public class NGUIOptionsScreen : NGUIBaseScreen
{
	public UIButton graphicSettingsButton;
	public UIButton gameSettingsButton;
	public UIButton controlSettingsButton;
	public Color lightTabColor = new Color(1,1,1);
	public Color darkTabColor = new Color(0.5f,0.5f,0.5f);
	public int focusedTabDepth = 1;
	public int notFocusedTabDepth = 0;
	public UIButton backButton;
	
	/// <summary>
	/// While true, UpdateScreenInputs ignores back, so a key being assigned is not taken as leaving
	/// the screen.
	/// </summary>
	public bool AcquiringKeyForActiong {
		get { return acquiringKeyForAction; }
		set { acquiringKeyForAction = value; }
	}
	private bool acquiringKeyForAction = false;
		
	public enum OptionTabs
	{
		GameOptions = 0,
		GraphicOptions,
		ControlOptions,
		
		Count
	}
	
	/// <summary>
	/// Sized by the Count member, so each OptionTabs value indexes one slot.
	/// </summary>
	private NGUIBaseScreen[] tabs = new NGUIBaseScreen[(int)OptionTabs.Count];
	private UISprite[] tabBGs = new UISprite[(int)OptionTabs.Count];
	private UIButton[] tabButtons = new UIButton[(int)OptionTabs.Count];
		
	// APIs
	public override ScreenType Type { get { return ScreenType.Options; } }
	
	void Start()
	{
		Init();

		UIEventListener.Get(graphicSettingsButton.gameObject).onClick += OnGraphicsTabClick;
		UIEventListener.Get(gameSettingsButton.gameObject).onClick += OnGameTabClick;
		UIEventListener.Get(controlSettingsButton.gameObject).onClick += OnControlTabClick;
		UIEventListener.Get(backButton.gameObject).onClick += backButtonClick;
		
		// Inactive children are searched too, so hidden tabs are still found; the first match of
		// each type is taken.
		tabs[(int)OptionTabs.GameOptions] = GetComponentsInChildren<OptionsGameTab>(true)[0];
		tabs[(int)OptionTabs.GraphicOptions] = GetComponentsInChildren<NGUIGraphicsSettingsScreen>(true)[0];
		tabs[(int)OptionTabs.ControlOptions] = GetComponentsInChildren<OptionsControlsTab>(true)[0];
		
		tabBGs[(int)OptionTabs.GameOptions] = gameSettingsButton.GetComponentInChildren<UISprite>();
		tabBGs[(int)OptionTabs.GraphicOptions] = graphicSettingsButton.GetComponentInChildren<UISprite>();
		tabBGs[(int)OptionTabs.ControlOptions] = controlSettingsButton.GetComponentInChildren<UISprite>();
		
		tabButtons[(int)OptionTabs.GameOptions] = gameSettingsButton;
		tabButtons[(int)OptionTabs.GraphicOptions] = graphicSettingsButton;
		tabButtons[(int)OptionTabs.ControlOptions] = controlSettingsButton;
	}
	
	public override void PostActivation()
	{
		base.PostActivation();
		
		// Each tab gets its own PostActivation before ShowTab decides which one stays active.
		for( int i = 0; i < (int)OptionTabs.Count; ++i )
		{
			if( tabs[i] != null )
				tabs[i].PostActivation();
		}
		
		ShowTab( OptionTabs.GameOptions );
		
		SetCareerBackground( false );
	}
	
	protected override void UpdateScreenInputs()
	{
		if( acquiringKeyForAction )
			return;
			
		if( backPressed || bPressed )
			backButtonClick( null );
	}
	
	private void ShowTab( OptionTabs tab )
	{
		for( int i = 0; i < (int)OptionTabs.Count; ++i )
		{
			bool show = (i == (int)tab);
			if( tabs[i] != null )
			{
				tabs[i].gameObject.SetActive( show );
				// ActivateScreen or ForceDeactivateScreen runs only when the tab's Active flag
				// differs, so clicking the open tab again does not reactivate it.
				if( tabs[i].Active != show )
				{
					if( show )
					{
						tabs[i].ActivateScreen();
					}
					else
					{
						tabs[i].ForceDeactivateScreen();
					}
				}
			}
			
			Color col = show ? lightTabColor : darkTabColor;
			if( tabBGs[i] != null )
			{
				tabBGs[i].color = col;
				// The focused tab's background gets the higher depth so it draws above the others.
				tabBGs[i].depth = show ? focusedTabDepth : notFocusedTabDepth;
			}
			
			if( tabButtons[i] != null )
			{
				tabButtons[i].defaultColor = col;
			}
		}
	}

	private void OnGraphicsTabClick( GameObject go )
	{
		ShowTab( OptionTabs.GraphicOptions );
	}
	
	private void OnControlTabClick( GameObject go )
	{
		ShowTab( OptionTabs.ControlOptions );
	}
	
	private void OnGameTabClick( GameObject go )
	{
		ShowTab( OptionTabs.GameOptions );
	}
	
	/// <summary>
	/// Graphics changes are applied only when the graphics tab is open at exit; the user is saved
	/// only if one is set.
	/// </summary>
	private void backButtonClick(GameObject go)
	{
		// save screen resolution changes
		if( tabs[(int)OptionTabs.GraphicOptions].gameObject.activeSelf ) {
			NGUIGraphicsSettingsScreen graphicsSettings = tabs[(int)OptionTabs.GraphicOptions] as NGUIGraphicsSettingsScreen;
			if( graphicsSettings != null ) {
				graphicsSettings.ApplyChanges();
			}
		}

		// Save user before exiting
		if( GameSetupInfo.Instance.User != null )
		{
			GameSetupInfo.Instance.User.Save();
		}

		menuManager.ChangeScreen(ScreenType.MainMenu);
	}
}
