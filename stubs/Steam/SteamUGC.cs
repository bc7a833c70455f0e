// Stand-in for the Steam wrapper's user-generated content (Workshop): the items the user is subscribed to, held in memory.
using System.Collections.Generic;

public class SteamUGC
{
	List<string> itemFolders = new List<string>();

	/// <summary>
	/// The install folder of each subscribed item (none until a host subscribes).
	/// </summary>
	public string[] GetSubscribedItemFolders()
	{
		return itemFolders.ToArray();
	}

	/// <summary>
	/// Stand-in only: subscribes the user to an item installed in that folder.
	/// </summary>
	public void Subscribe(string itemFolder)
	{
		itemFolders.Add(itemFolder);
	}
}
