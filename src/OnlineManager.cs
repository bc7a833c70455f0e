using UnityEngine;
using System.Collections.Generic;

public delegate void OnlineManagerEventDelegate( OnlineManager onlineMgr );
public delegate void OnlineStateCancelledDelegate( OnlineManager onlineMgr, OnlineState state );

/// <summary>
/// Finds, creates or joins a Steam lobby for an online quick race, one step a frame as Steam answers, and
/// starts the race when the lobby's countdown ends. Created on first use and kept across levels.
/// </summary>
public class OnlineManager : MonoBehaviour
{
	public const int MaxLobbyMembers = 8;
	
	private static OnlineManager instance;
	
	public static OnlineManager Instance
	{
		get
		{
			if( !instance )
			{
				GameObject managerObject = new GameObject( "OnlineManager" );
				DontDestroyOnLoad( managerObject );
				instance = managerObject.AddComponent<OnlineManager>();
			}
			return instance;
		}
	}
	
	public event OnlineManagerEventDelegate LobbiesListFoundEvent;
	public event OnlineManagerEventDelegate PlayerCreatedLobbyEvent;
	public event OnlineManagerEventDelegate PlayerJoinedLobbyEvent;
	public event OnlineStateCancelledDelegate StateCancelledEvent;
	
	private OnlineState state = OnlineState.Idle;
	private OnlineLobby lobby;
	private ulong lobbyToJoin;
	
	public OnlineState State { get { return state; } }
	
	public OnlineLobby Lobby { get { return lobby; } }
	
	/// <summary>
	/// Starts looking for a lobby with room for the local player; the next frames join it, or create one.
	/// </summary>
	public void StartQuickraceOnlineSearch()
	{
		LeaveLobby();
		state = OnlineState.SearchingForLobbies;
	}
	
	/// <summary>
	/// Stops the current operation, leaving the lobby if in one, and tells which state was cancelled.
	/// </summary>
	public void CancelCurrentOperation()
	{
		OnlineState cancelledState = state;
		LeaveLobby();
		state = OnlineState.Idle;
		
		if( StateCancelledEvent != null )
		{
			StateCancelledEvent( this, cancelledState );
		}
	}
	
	void Update()
	{
		switch( state )
		{
		case OnlineState.SearchingForLobbies:
			FindLobby();
			break;
			
		case OnlineState.CreatingLobby:
			SetLobby( Networking.CreateLobby( MaxLobbyMembers ), PlayerCreatedLobbyEvent );
			break;
			
		case OnlineState.JoiningLobby:
			if( Networking.JoinLobby( lobbyToJoin ) )
			{
				SetLobby( lobbyToJoin, PlayerJoinedLobbyEvent );
			}
			else
			{
				// The lobby filled up or closed meanwhile: look again.
				state = OnlineState.SearchingForLobbies;
			}
			break;
			
		case OnlineState.InLobby:
			UpdateLobby();
			break;
		}
	}
	
	private static SteamNetworking Networking { get { return SteamSDK.Instance.API.Networking; } }
	
	private void FindLobby()
	{
		// The most crowded lobby that still has room starts its race soonest.
		List<ulong> lobbies = Networking.RequestLobbyList();
		int mostMembers = 0;
		foreach( ulong lobbyId in lobbies )
		{
			int numMembers = Networking.GetNumLobbyMembers( lobbyId );
			if( numMembers > mostMembers && numMembers < MaxLobbyMembers )
			{
				mostMembers = numMembers;
				lobbyToJoin = lobbyId;
			}
		}
		state = mostMembers > 0 ? OnlineState.JoiningLobby : OnlineState.CreatingLobby;
		
		if( LobbiesListFoundEvent != null )
		{
			LobbiesListFoundEvent( this );
		}
	}
	
	private void SetLobby( ulong lobbyId, OnlineManagerEventDelegate lobbyEvent )
	{
		if( state == OnlineState.CreatingLobby )
		{
			// The new lobby races on one of the unlocked tracks.
			TracksTable tracks = GameDatabase.Instance.Tracks;
			List<string> unlockedTracks = new List<string>( tracks.TrackSceneNames );
			unlockedTracks.RemoveAll( trackName => !tracks[trackName].unlocked );
			Networking.SetLobbyData( lobbyId, OnlineLobby.LobbyTrackKey, unlockedTracks[Random.Range( 0, unlockedTracks.Count )] );
		}
		lobby = new OnlineLobby( lobbyId );
		state = OnlineState.InLobby;
		
		if( lobbyEvent != null )
		{
			lobbyEvent( this );
		}
	}
	
	private void UpdateLobby()
	{
		lobby.Update( Time.deltaTime );
		
		// Every member loads its own race level from the same lobby data when the countdown ends.
		if( lobby.Timer <= 0.0f )
		{
			state = OnlineState.InRace;
			GameSetupInfo.Instance.FillOnlineRace( lobby );
			Application.LoadLevel( GameSetupInfo.Instance.LevelName );
		}
	}
	
	private void LeaveLobby()
	{
		if( lobby != null )
		{
			Networking.LeaveLobby( lobby.LobbyId );
			lobby = null;
		}
	}
}
