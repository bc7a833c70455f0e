/*
 * Fills the race results screen from GameSetupInfo when activated and returns to the career or
 * main menu on confirm or back. PostActivation fills the widgets all race types share, then
 * branches by race type; each branch shows the race time labels and formats the player's time.
 */
using UnityEngine;
using FSMExtension;
using System;

public class NGUIRaceResultsScreen : NGUIBaseScreen
{
	public UIButton backButton;
	public UILabel eventTypeLabel;
	public UILabel levelNameLabel;
	public UILabel pointsGrantedLabel;
	public UILabel moneyGrantedLabel;
	public UILabel finishingPosLabel;
	public UILabel numCoinsLabel;
	public UILabel moneyCoinsLabel;
	public UILabel totalMoneyLabel;
	public UILabel raceTimeLabel;		// Race
	public UILabel raceTimeNumLabel;	// Race
	
	void Start()
	{
		Init();
		UIEventListener.Get(backButton.gameObject).onClick += OnGoBack;
	}
	
	// APIs
	
	public override ScreenType Type { get { return ScreenType.RaceResults; } }
	
	public override void PostActivation ()
	{
		base.PostActivation ();
		
		SetCareerBackground( false );
		
		FillCommonWidgets();
		
		// An unknown race type asserts and leaves the time labels untouched.
		switch( GameSetupInfo.Instance.RaceType )
		{
		case RaceType.Race:
			FillRaceWidgets();
			break;
		case RaceType.Elimination:
			FillEliminationWidgets();
			break;
		case RaceType.TimeTrial:
			FillTimeTrialWidgets();
			break;
		case RaceType.Evade:
			FillEvadeWidgets();
			break;
		case RaceType.TimeAttack:
			FillTimeAttackWidgets();
			break;
		default:
			DebugUtils.Assert( false, "Unknown race type: " + GameSetupInfo.Instance.RaceType );
			break;
		}
	}
	
	protected override void UpdateScreenInputs()
	{
		if( timeSinceLastPress < 0.2f )
			return;
		// Any of these four buttons leaves the screen, once 0.2 seconds have passed since the last
		// handled press.
		if( aPressed || bPressed || startPressed || backPressed )
		{
			OnGoBack( null );
			timeSinceLastPress = 0;
		}
	}
	
	private void FillCommonWidgets()
	{
		Localization loc = Localization.instance;
		GameSetupInfo info = GameSetupInfo.Instance;
		TracksTable.TrackEntry tableEntry = GameDatabase.Instance.Tracks[ info.LevelName ];
		eventTypeLabel.text = EnumStrings.ToLocalizedString( info.RaceType );
		levelNameLabel.text = loc.Get( tableEntry.localizedName );
		
		// The reward is split into coin money and the rest: 12 coins at 10 each give 120, so a 500
		// total shows 380 as the rest and 500 as the total.
		int coinCount = info.Results.NumCoinsCollected;
		int coinsMoney = coinCount * GameConstants.MoneyPerCoin;
		
		numCoinsLabel.text = coinCount.ToString();
		moneyCoinsLabel.text = coinsMoney.ToString();
		
		int moneyGranted = CareerInfo.GetMoneyReward( info );
		int restOfMoney = moneyGranted - coinsMoney;
		int pointsGranted = info.Results.PlayerScore;
		
		moneyGrantedLabel.text = restOfMoney.ToString();
		pointsGrantedLabel.text = pointsGranted.ToString();
		totalMoneyLabel.text = moneyGranted.ToString();
		
		// The first finishing position is zero-based, so 0 is shown as 1.
		finishingPosLabel.text = ( info.Results.FinishingPositions[0] + 1 ).ToString();
	}
	
	private void FillRaceWidgets()
	{
		raceTimeLabel.gameObject.SetActive( true );
		raceTimeNumLabel.gameObject.SetActive( true );
		
		FillInRaceTime();
	}
	
	private void FillEliminationWidgets()
	{
		raceTimeLabel.gameObject.SetActive( true );
		raceTimeNumLabel.gameObject.SetActive( true );
		
		FillInRaceTime();
	}
	
	private void FillTimeTrialWidgets()
	{
		raceTimeLabel.gameObject.SetActive( true );
		raceTimeNumLabel.gameObject.SetActive( true );
		
		FillInRaceTime();
	}
	
	private void FillEvadeWidgets()
	{
		raceTimeLabel.gameObject.SetActive( true );
		raceTimeNumLabel.gameObject.SetActive( true );
		
		FillInRaceTime();
	}
	
	private void FillTimeAttackWidgets()
	{
		raceTimeLabel.gameObject.SetActive( true );
		raceTimeNumLabel.gameObject.SetActive( true );
		
		FillInRaceTime();
	}
	
	private void FillInRaceTime()
	{
		float time = GameSetupInfo.Instance.Results.PlayerTime;
		// Minutes and seconds come from the whole seconds and the fraction is truncated to
		// hundredths: 125.678 gives 2, 5 and 67, shown as 02:05.67.
		int timeInSeconds = (int)time;
		int minutes = timeInSeconds / 60;
		int seconds = timeInSeconds % 60;
		float remainingMs = time - timeInSeconds;
		int ms = (int)(remainingMs*100);
		
		raceTimeNumLabel.text = String.Format( "{0:00}:{1:00}.{2:00}", minutes, seconds, ms );
	}
	
	public void OnGoBack(GameObject obj)
	{
		GameType gameType = GameSetupInfo.Instance.GameType;
		
		// Career games go back to the career main screen; every other game type goes to the main
		// menu.
		switch( gameType )
		{
		case GameType.Career:
			menuManager.ChangeScreen( ScreenType.CareerMain );
			break;
			
		default:
			menuManager.ChangeScreen( ScreenType.MainMenu );
			break;
		}
	}
}
