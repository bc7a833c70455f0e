/*
 * Holds a track's file name, display name and download flag.
 */
using UnityEngine;

public class TrackEditorInfo 
{
	public TrackEditorInfo()
	{
	}

	public bool isDownloaded = false;
	public string filename = string.Empty;
	public string name = string.Empty;
}
