using UnityEngine;

public class OnlinePlayerInfo
{
    private const string LobbyCarInfoKey = "carInfo";

    private ulong steamId;
    private string name = string.Empty;
    private int carIndex;
    private int paintjobIndex;
    private Color carColor = Color.white;

    private bool dirty;

    /// <summary>
    /// Creates a default player info instance.
    /// </summary>
    public OnlinePlayerInfo()
    {
    }

    /// <summary>
    /// The unique Steam ID for this user.
    /// </summary>
    public ulong SteamId
    {
        get { return steamId; }
        set
        {
            // The flag only accumulates; it is cleared solely by loading from or writing to the
            // lobby.
            dirty |= (value != steamId);
            steamId = value;
        }
    }

    /// <summary>
    /// The name of this user.
    /// </summary>
    public string Name
    {
        get { return name; }
        set
        {
            dirty |= (value != name);
            name = value;
        }
    }

    /// <summary>
    /// The index of the chosen car.
    /// </summary>
    public int CarIndex
    {
        get { return carIndex; }
        set
        {
            dirty |= (value != carIndex);
            carIndex = value;
        }
    }

    /// <summary>
    /// The index of the chosen paintjob.
    /// </summary>
    public int PaintjobIndex
    {
        get { return paintjobIndex; }
        set
        {
            dirty |= (value != paintjobIndex);
            paintjobIndex = value;
        }
    }

    /// <summary>
    /// The color for the chosen car.
    /// </summary>
    public Color CarColor
    {
        get { return carColor; }
        set
        {
            dirty |= (value != carColor);
            carColor = value;
        }
    }

    /// <summary>
    /// Returns whether or not the data for this instance has been
    /// modified since this state was obtained.
    /// </summary>
    public bool Dirty
    {
        get { return dirty; }
    }

    /// <summary>
    /// Updates the car info values from lobby data.
    /// </summary>
    public void LoadPlayerInfoFromLobby( OnlineLobby lobby )
    {
        var steam = SteamSDK.Instance.API.Networking;
        string info   = steam.GetLobbyMemberData( lobby.LobbyId, steamId, LobbyCarInfoKey );

        if( info != null && info.Length > 0 )
        {
            UpdateCarInfoFromString( info );
        }

        // The flag is cleared even when the lobby has no value, since the fields now match the
        // lobby as far as it is known.
        dirty = false;
    }

    /// <summary>
    /// Updates the info this class keeps in the online lobby object.
    /// </summary>
    public void UpdateLocalPlayerInLobby( OnlineLobby lobby )
    {
        var steam = SteamSDK.Instance.API.Networking;
        string info   = ConvertCarInfoToString();
        
        // Only the local user's member data can be written, so this is meant for the local
        // player's instance.
        steam.SetLobbyMemberDataForLocalUser( lobby.LobbyId, LobbyCarInfoKey, info );
        dirty = false;
    }

    /// <summary>
    /// Returns the car info as a string to be stored by the lobby.
    /// </summary>
    private string ConvertCarInfoToString()
    {
        // Converting to Color32 rounds each channel to a byte, so a colour read back may differ
        // slightly from the one set.
        Color32 color = carColor;
        // Stored as "car,paintjob,r,g,b", with each channel as a 0-255 byte, so white with car 2
        // and paintjob 1 becomes "2,1,255,255,255". Alpha is not sent.
        string info = string.Format( "{0},{1},{2},{3},{4}",
            carIndex,
            paintjobIndex,
            color.r,
            color.g,
            color.b
        );

        return info;
    }

    /// <summary>
    /// Initializes the car info from a string.
    /// </summary>
    private void UpdateCarInfoFromString( string info )
    {
        string[] pieces = info.Split( ',' );
        int tempInt = 0;

        // A piece that is missing or not a number leaves the current value unchanged rather than
        // resetting it.
        if( pieces.Length >= 1 && int.TryParse( pieces[0], out tempInt ) )
        {
            carIndex = tempInt;
        }

        if( pieces.Length >= 2 && int.TryParse( pieces[1], out tempInt ) )
        {
            paintjobIndex = tempInt;
        }

        // Colour is only read when all three channel pieces are present; otherwise the previous
        // colour is kept.
        if( pieces.Length >= 5 )
        {
            byte r = 0;
            byte g = 0;
            byte b = 0;

            byte.TryParse( pieces[2], out r );
            byte.TryParse( pieces[3], out g );
            byte.TryParse( pieces[4], out b );
            
            // Alpha is always forced to 255, and any channel that fails to parse stays 0.
            Color color = new Color32( r, g, b, 255 );
            carColor = color;
        }
    }
}
