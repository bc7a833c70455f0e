/*
 * Lets the local player pick a car, paintjob and color while waiting in an online lobby, and
 * mirrors the lobby's members, track and countdown. PostActivation reads the car shown in the menu
 * scene into vehicleIndex, paintjobIndex and colorIndex, loads it into the scene and reports it to
 * the lobby. Button clicks and pad input change those indexes, update the scene car and send the
 * choice through UpdateLocalPlayerInfo. LobbyUpdatedEvent refreshes the player rows, ScreenUpdate
 * drives the countdown and info label each frame, and a cancelled online state returns to the main
 * menu.
 */
using UnityEngine;
using FSMExtension;
using System.Collections.Generic;

public class NGUIOnlineLobbyScreen : NGUIBaseScreen
{
	public UIButton exitButton;
	public UIButton nextCarButton;
	public UIButton prevCarButton;
	public UIButton colorButton;
	public UIButton paintjobButton;
	public UILabel infoLabel;
	public UILabel countdownLabel;
	public UISprite trackSprite;
	public CarStatsController carStats;
	
	public const int SceneIndexForMainMenu = 0;
	
	/// <summary>
	/// Both arrays are indexed by lobby slot, so they hold one label per possible member, and
	/// UpdateLobbyInfo writes every element.
	/// </summary>
	public UILabel[] playerNames = new UILabel[OnlineManager.MaxLobbyMembers];
	public UILabel[] playerCars = new UILabel[OnlineManager.MaxLobbyMembers];
	
	protected override void ScreenUpdate()
	{
		// The timer is shown only while the lobby accepts players or counts down, rounded to the
		// nearest second, so 4.6 shows as 5; any other state shows a dash.
		if( lobby != null && ( lobby.State == OnlineLobbyState.AcceptingNewPlayers ||
							  lobby.State == OnlineLobbyState.FinalCountdown ) )
		{
			int seconds = Mathf.RoundToInt( lobby.Timer );
			countdownLabel.text = seconds.ToString();
		}
		else
		{
			countdownLabel.text = "-";
		}
		
		// The info label is rewritten only when the state differs from the one seen last, so the
		// localized lookup does not run every frame.
		if( lastLobbyState != lobby.State )
		{
			switch ( lobby.State )
			{
			case OnlineLobbyState.PlayerNotInRace:
				infoLabel.text = Localization.instance.Get( "Race_Currently_In_Progress" );
				break;
				
			case OnlineLobbyState.FinalCountdown:
				infoLabel.text = Localization.instance.Get( "Countdown" );
				break;
				
			default:
				infoLabel.text = Localization.instance.Get( "Accepting_New_Players" );
				break;
			}
			
			lastLobbyState = lobby.State;
		}
	}
	
	protected override void UpdateScreenInputs()
	{
		// A press is ignored until 0.2 seconds have passed since the last handled one, which keeps
		// a held button or stick from firing every frame.
		if( timeSinceLastPress < 0.2f )
			return;
		if( bPressed || backPressed )
		{
			OnExit( null );
			timeSinceLastPress = 0;
		}
		
		// Check which button is pressed
		if( xPressed )
		{
			OnChangeColor( null );
			timeSinceLastPress = 0;
		}
		if( yPressed )
		{
			OnChangePaintjob( null );
			timeSinceLastPress = 0;
		}
		if( aPressed )
		{
			OnShowStats( null );
			timeSinceLastPress = 0;
		}
		// The stick must pass halfway left or right to count; unlike the car button clicks, this
		// path also refreshes the lobby rows at once so the local row shows the new car.
		if( horizontalAxis < -0.5f )
		{
			OnSelectPrevCar( null );
			timeSinceLastPress = 0;
			UpdateLobbyInfo();
		}
		if( horizontalAxis > 0.5f )
		{
			OnSelectNextCar( null );
			timeSinceLastPress = 0;
			UpdateLobbyInfo();
		}
	}
	
	private void UpdateLobbyInfo()
	{
		if( lobby == null )
			return;
			
		VehiclesTable vehicles = GameDatabase.Instance.Vehicles;
		Localization loc = Localization.instance;
		List<OnlinePlayerInfo> players = lobby.Players;
		
		int idx = 0;
		// The local player's row shows the locally selected vehicle instead of the car index in
		// the lobby entry, so it follows the selection before the lobby reports it back.
		int localPlayerIdx = lobby.GetLocalPlayerIndex();
		for( ; idx < players.Count; ++idx )
		{
			playerNames[idx].text = players[idx].Name;
			if( idx != localPlayerIdx )
			{
				playerCars[idx].text = loc.Get( vehicles.VehicleNames[ players[idx].CarIndex ] );
			}
			else
			{
				playerCars[idx].text = loc.Get( vehicles.VehicleNames[ vehicleIndex ] );
			}
		}
		
		// idx carries on from the player loop, so every slot past the last member is blanked; with
		// 3 members in a 4-slot array, only slot 3 shows dashes.
		for( ; idx < playerNames.Length; ++idx )
		{
			playerNames[idx].text = "-";
			playerCars[idx].text = "-";
		}
		
		string trackName = lobby.Track;
		TracksTable tracks = GameDatabase.Instance.Tracks;
		TracksTable.TrackEntry track = tracks[trackName];
		if( track != null )
		{
			// The small image name is the track's image name with "_small" appended; an unknown
			// track leaves the previous sprite in place.
			trackSprite.spriteName = track.trackImage + "_small";
		}
	}
	
	public override ScreenType Type { get { return ScreenType.LobbyScreen; } }
	
	void Start()
	{
		Init();
		
		UIEventListener.Get( exitButton.gameObject ).onClick += OnExit;
		UIEventListener.Get( nextCarButton.gameObject ).onClick += OnSelectNextCar;
		UIEventListener.Get( prevCarButton.gameObject ).onClick += OnSelectPrevCar;
		UIEventListener.Get( colorButton.gameObject ).onClick += OnChangeColor;
		UIEventListener.Get( paintjobButton.gameObject ).onClick += OnChangePaintjob;
		
		FinishedFadingIn += OnFinishedFadingIn;
	}
	
	void OnEnable()
	{
		// Added on enable and removed in OnDisable, so a disabled screen does not react to a
		// cancelled online state.
		OnlineManager.Instance.StateCancelledEvent += OnOnlineStateCancelled;
	}
	
	void OnDisable()
	{
		OnlineManager.Instance.StateCancelledEvent -= OnOnlineStateCancelled;
	}
	
	public override void PostActivation()
	{
		base.PostActivation();
		
		SetCareerBackground( false );
		
		// The lobby is taken from the manager on each activation; UpdateLocalPlayerInfo and the
		// subscription below use it, and DeactivateScreen unsubscribes from the same instance.
		lobby = OnlineManager.Instance.Lobby;
		
		// Get the vehicle associated with the player in the Main Menu
		GetMenuSceneCarInfo();
		
		// UpdateBackgroundCar also fills availablePaintjobIndexes, which OnChangePaintjob reads.
		UpdateBackgroundCar();
		
		lobby.UpdateLocalPlayerInfo( vehicleIndex, paintjobIndex, VehicleColor );
		
		UpdateLobbyInfo();
		
		lobby.LobbyUpdatedEvent += OnLobbyUpdated;
		
		switch( lobby.State )
		{
		case OnlineLobbyState.PlayerNotInRace:
			infoLabel.text = Localization.instance.Get( "Race_Currently_In_Progress" );
			break;
			
		case OnlineLobbyState.FinalCountdown:
			infoLabel.text = Localization.instance.Get( "Countdown" );
			break;
			
		default:
			infoLabel.text = Localization.instance.Get( "Accepting_New_Players" );
			break;
		}
		
		lastLobbyState = lobby.State;
	}
	
	public override void DeactivateScreen()
	{
		base.DeactivateScreen();
		
		lobby.LobbyUpdatedEvent -= OnLobbyUpdated;
	}
	
	public override bool ChangeSceneIndex( ref int sceneIndex )
	{
		sceneIndex = SceneIndexForMainMenu;
		return true;
	}
	
	/// <summary>
	/// Looks up the model of the selected vehicle by name; an unknown name asserts and yields an
	/// empty string.
	/// </summary>
	private string VehiclePrefab
	{
		get
		{
			VehiclesTable vehicles = GameDatabase.Instance.Vehicles;
			
			VehiclesTable.VehicleEntry entry = vehicles[VehicleName];
			string vehiclePrefabInMainMenu = string.Empty;
			
			if( entry != null )
			{
				vehiclePrefabInMainMenu = entry.model;
			}
			else
			{
				DebugUtils.Assert( false, "Invalid vehicle?! " + VehicleName );
			}
			
			return vehiclePrefabInMainMenu;
		}
	}
	
	private string VehicleName
	{
		get {
			VehiclesTable vehiclesTable = GameDatabase.Instance.Vehicles;
			string vehicleName = vehiclesTable.VehicleNames[vehicleIndex];
			return vehicleName;
		}
	}
	
	private string PaintjobName
	{
		get
		{
			PaintjobsTable paintjobsTable = GameDatabase.Instance.Paintjobs;
			List<string> paintjobList = paintjobsTable.GetVehiclePaintjobs( VehicleName );
			if( paintjobList.Count > 0 )
			{
				// Wraps paintjobIndex into range and stores it back, so an index left from another
				// vehicle cannot run past this list; with 3 paintjobs, index 4 becomes 1.
				paintjobIndex = paintjobIndex % paintjobList.Count;
				return paintjobList[paintjobIndex];
			}
			DebugUtils.Assert( false, "Couldn't find the paintjobs for the current car [" + VehicleName + "]" );
			return string.Empty;
		}
	}
	
	private PaintjobsTable.PaintjobEntry Paintjob
	{
		get
		{
			PaintjobsTable paintjobsTable = GameDatabase.Instance.Paintjobs;
			return paintjobsTable.GetPaintjob( VehicleName, PaintjobName );
		}
	}
	
	private string PaintjobTextureName
	{
		get
		{
			PaintjobsTable.PaintjobEntry entry = Paintjob;
			return entry.texture;
		}
	}
	
	private Color VehicleColor
	{
		get
		{
			PaintjobsTable.PaintjobEntry entry = this.Paintjob;
			Color vehicleColor = Color.white;
			if( entry != null )
			{
				// The wrapped index is stored back: colorIndex cycles up to NumColors, so with a
				// paintjob offering 3 colors, index 5 becomes 2. Without an entry the car is
				// white.
				colorIndex = colorIndex % entry.colors.Length;
				vehicleColor = entry.colors[colorIndex];
			}
			return vehicleColor;
		}
	}
	
	private static int NumVehicles { get { return GameDatabase.Instance.Vehicles.VehicleNames.Count; } }
	private int NumPaintjobs 
	{
		get 
		{
			PaintjobsTable paintjobsTable = GameDatabase.Instance.Paintjobs;
			return paintjobsTable.GetVehiclePaintjobs( VehicleName ).Count;
		}
	}
	private static int NumColors { get { return 8; } }
	
	int vehicleIndex = 0;
	int paintjobIndex = 0;
	int colorIndex = 0;
	
	List<int> availablePaintjobIndexes = new List<int>();
	
	OnlineLobbyState lastLobbyState = OnlineLobbyState.PlayerNotInRace;
	OnlineLobby lobby;
	
	public void OnExit(GameObject obj)
	{
		OnlineManager onlineMgr = OnlineManager.Instance;
		onlineMgr.CancelCurrentOperation();
		
		menuManager.SceneController.LoadUserCar();
	}
	
	public void OnSelectNextCar(GameObject obj)
	{
		// Wraps past the last vehicle back to 0 and resets the paintjob, since paintjob indexes
		// belong to one vehicle.
		vehicleIndex = (vehicleIndex + 1) % NumVehicles;
		paintjobIndex = 0; // When we change the vehicle we also want to default the paintjob
		UpdateBackgroundCar();
		lobby.UpdateLocalPlayerInfo( vehicleIndex, paintjobIndex, VehicleColor );
	}
	
	public void OnSelectPrevCar(GameObject obj)
	{
		--vehicleIndex;
		if( vehicleIndex < 0 )
		{
			vehicleIndex = NumVehicles-1;
		}
		paintjobIndex = 0; // When we change the vehicle we also want to default the paintjob
		UpdateBackgroundCar();
		lobby.UpdateLocalPlayerInfo( vehicleIndex, paintjobIndex, VehicleColor );
	}
	
	public void OnChangePaintjob(GameObject obj)
	{
		// Cycles paintjobIndex through the unlocked indexes filled by UpdateBackgroundCar: with
		// unlocked [0, 2, 5] and current 2 the next is 5, and 5 wraps to 0. With one or none
		// unlocked the index is set to 0 and the scene car is left as it is.
		int numUnlocked = availablePaintjobIndexes.Count;
		if( numUnlocked > 1 )
		{
			int idx = 0;
			for( ; idx < numUnlocked; ++idx )
			{
				if( paintjobIndex == availablePaintjobIndexes[idx] )
					break;
			}
			idx = ( idx + 1 ) % numUnlocked;
			paintjobIndex = availablePaintjobIndexes[idx];
			
			menuManager.SceneController.ChangeCarPaintjob( PaintjobName );
		}
		else
		{
			paintjobIndex = 0;
		}
		
		lobby.UpdateLocalPlayerInfo( vehicleIndex, paintjobIndex, VehicleColor );
	}
	
	public void OnChangeColor(GameObject obj)
	{
		// Advances the color index modulo NumColors; VehicleColor then wraps it again against the
		// colors the current paintjob has.
		colorIndex = (colorIndex + 1) % NumColors;
		menuManager.SceneController.ChangeCarColor( VehicleColor );
		lobby.UpdateLocalPlayerInfo( vehicleIndex, paintjobIndex, VehicleColor );
	}
	
	public void OnShowStats(GameObject obj)
	{
		carStats.HideStats( !carStats.Hidden );
	}
	
	public void OnPrepareForLaunch( OnlineManager onlineMgr )
	{
	}
	
	public void OnLaunchGame( OnlineManager onlineMgr )
	{
	}
	
	public void OnOnlineStateCancelled( OnlineManager onlineMgr, OnlineState state )
	{
		menuManager.ChangeScreen( ScreenType.MainMenu );
	}
	
	void GetMenuSceneCarInfo()
	{
		MenusSceneController sceneController = menuManager.SceneController;
		MenusSceneController.CarVisualInfo carInfo = sceneController.GetUserCar();
		VehiclesTable vehiclesTable = GameDatabase.Instance.Vehicles;
		PaintjobsTable paintjobsTable = GameDatabase.Instance.Paintjobs;
		
		// A prefab not found in the vehicle table gives a negative index, which falls back to the
		// first vehicle.
		vehicleIndex = vehiclesTable.GetVehicleIndexFromPrefab( carInfo.prefabName );
		if( vehicleIndex < 0 )
		{
			vehicleIndex = 0;
		}
		
		string vehicleName = vehiclesTable.VehicleNames[vehicleIndex];
		List<string> paintjobsInVehicle = paintjobsTable.GetVehiclePaintjobs( vehicleName );
		
		string paintjobTexture = carInfo.textureName;
		
		// Default paintjobIndex to first paintjob
		paintjobIndex = 0;
		// The paintjob is matched by texture name and the color by exact Color equality; no match
		// leaves index 0 for either.
		for( int idx = 0; idx < paintjobsInVehicle.Count; ++idx )
		{
			PaintjobsTable.PaintjobEntry paintjobEntry = paintjobsTable.GetPaintjob( vehicleName, paintjobsInVehicle[idx] );
			if( paintjobEntry.texture == paintjobTexture )
			{
				paintjobIndex = idx;
				break;
			}
		}
		
		PaintjobsTable.PaintjobEntry entry = paintjobsTable.GetPaintjob( vehicleName, paintjobsInVehicle[ paintjobIndex ] );

		colorIndex = 0;
		if( entry != null )
		{
			
			for( int idx = 0; idx < entry.colors.Length; ++idx )
			{
				if( entry.colors[idx] == carInfo.color )
				{
					colorIndex = idx;
					break;
				}
			}
		}
	}
	
	void UpdateBackgroundCar()
	{
		string vehiclePrefabInMainMenu = VehiclePrefab;
		string paintjobTextureName = PaintjobTextureName;
		Color vehicleColor = VehicleColor;
		
		// The scene car is rebuilt from the current indexes, then the stats panel and the unlocked
		// paintjob list follow the same vehicle; the paintjob button is enabled only when there is
		// more than one paintjob to cycle through.
		menuManager.SceneController.LoadCar( new MenusSceneController.CarVisualInfo(vehiclePrefabInMainMenu, paintjobTextureName, vehicleColor) );
		
		carStats.UpdateCarStats( VehicleName );
		
		PaintjobsTable paintjobsTable = GameDatabase.Instance.Paintjobs;
		paintjobsTable.GetListOfUnlockedPaintjobIndexessForVehicle( VehicleName, ref availablePaintjobIndexes );
		paintjobButton.isEnabled = availablePaintjobIndexes.Count > 1;
	}
	
	public void OnLobbyUpdated( OnlineLobby lobby )
	{
		UpdateLobbyInfo();
	}
	
	public void OnFinishedFadingIn( BaseScreen screen )
	{
		UpdateBackgroundCar();
	}
}
