// Stand-in for the Steam wrapper's SteamCloudStorage: the user's cloud files, held in memory.
using System.Collections.Generic;

public class SteamCloudStorage
{
	Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
	byte[] openFile;

	public bool IsCloudEnabled()
	{
		return true;
	}

	/// <summary>
	/// Opens a file for ReadFile; false when there is no such file.
	/// </summary>
	public bool OpenFileRead(string name)
	{
		return files.TryGetValue(name, out openFile);
	}

	/// <summary>
	/// The content of the open file, null when none is open.
	/// </summary>
	public byte[] ReadFile()
	{
		return openFile == null ? null : (byte[])openFile.Clone();
	}

	public void CloseFileRead()
	{
		openFile = null;
	}

	public bool WriteFile(string name, byte[] data)
	{
		files[name] = (byte[])data.Clone();
		return true;
	}
}
