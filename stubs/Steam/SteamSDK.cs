// Stand-in for the Steam wrapper's SteamSDK: the entry point to Steam, on by default with a signed-in local user.
public class SteamSDK
{
	static SteamSDK instance = new SteamSDK();

	/// <summary>
	/// Null while Steam is off.
	/// </summary>
	public static SteamSDK Instance
	{
		get { return instance; }
	}

	public SteamAPI API { get; private set; }

	SteamSDK()
	{
		API = new SteamAPI();
	}

	/// <summary>
	/// Stand-in only: turns Steam on with fresh, empty in-memory state, or off (Instance null).
	/// </summary>
	public static void SetOn(bool on)
	{
		instance = on ? new SteamSDK() : null;
	}
}
