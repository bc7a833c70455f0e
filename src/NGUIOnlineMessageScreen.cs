/*
 * Shows progress of the quick online race search started in PostActivation and moves on when the
 * online manager reports a result. Joining or creating a lobby opens the lobby screen, a cancelled
 * state opens the main menu, and the lobby-list event only updates the status text.
 */
using UnityEngine;
using FSMExtension;

public class NGUIOnlineMessageScreen : NGUIBaseScreen
{
	public UIButton cancelButton;
	public UILabel bigTextLabel;
	public UILabel smallTextLabel;
	
	void Start()
	{
		Init();
		
		UIEventListener.Get( cancelButton.gameObject ).onClick += OnCancel;
	}
	
	void OnEnable()
	{
		// Handlers are added on enable and removed on disable, so the screen hears manager events
		// only while enabled.
		OnlineManager.Instance.PlayerJoinedLobbyEvent += OnPlayerJoinedLobby;
		OnlineManager.Instance.PlayerCreatedLobbyEvent += OnPlayerCreatedLobby;
		OnlineManager.Instance.LobbiesListFoundEvent += OnListLobbiesFound;
		OnlineManager.Instance.StateCancelledEvent += OnOnlineStateCancelled;
	}
	
	void OnDisable()
	{
		OnlineManager.Instance.PlayerJoinedLobbyEvent -= OnPlayerJoinedLobby;
		OnlineManager.Instance.PlayerCreatedLobbyEvent -= OnPlayerCreatedLobby;
		OnlineManager.Instance.LobbiesListFoundEvent -= OnListLobbiesFound;
		OnlineManager.Instance.StateCancelledEvent -= OnOnlineStateCancelled;
	}
	
	public override void PostActivation()
	{
		base.PostActivation();
		
		SetCareerBackground( false );
		
		smallTextLabel.text = "Searching for lobbies in Steam...";
		OnlineManager.Instance.StartQuickraceOnlineSearch();
	}
	
	public override ScreenType Type { get { return ScreenType.OnlineMessage; } }

	protected override void UpdateScreenInputs()
	{
		// For now ignore all inputs save from cancel on every screen
		if( timeSinceLastPress < 0.2f )
			return;
		
		if( bPressed || backPressed )
		{
			OnCancel( null );
			timeSinceLastPress = 0;
		}
	}
	
	/// <summary>
	/// This only asks the manager to cancel; the switch to the main menu happens when
	/// StateCancelledEvent arrives.
	/// </summary>
	public void OnCancel(GameObject obj)
	{
		OnlineManager onlineMgr = OnlineManager.Instance;
		// Stop whatever the current operation is
		onlineMgr.CancelCurrentOperation();
		
		smallTextLabel.text = "Manually cancelling operation";
	}
	
	public void OnPlayerJoinedLobby( OnlineManager onlineMgr )
	{
		menuManager.ChangeScreen( ScreenType.LobbyScreen );
	}
	
	public void OnPlayerCreatedLobby( OnlineManager onlineMgr )
	{
		menuManager.ChangeScreen( ScreenType.LobbyScreen );
	}
	
	public void OnListLobbiesFound( OnlineManager onlineMgr )
	{
		// Lists found while the manager's state is CreatingLobby mean it is making a new lobby;
		// any other state is reported as joining.
		if( onlineMgr.State == OnlineState.CreatingLobby )
		{
			smallTextLabel.text = "Creating a new lobby since no suitable one was found";
		}
		else
		{
			smallTextLabel.text = "Joining most suitable lobby";
		}
	}
	
	public void OnOnlineStateCancelled( OnlineManager onlineMgr, OnlineState state )
	{
		menuManager.ChangeScreen( ScreenType.MainMenu );
	}
}
