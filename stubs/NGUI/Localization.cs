// Stand-in for the NGUI UI library's Localization (2.x): the texts of the Resources asset "Localization".
using System.Collections.Generic;
using UnityEngine;

public class Localization
{
	static Localization mInstance;

	Dictionary<string, string> texts = new Dictionary<string, string>();

	/// <summary>
	/// Created on first use, reading one `key = value` a line; blank lines and lines starting with // are skipped.
	/// </summary>
	public static Localization instance
	{
		get
		{
			if ( mInstance == null )
			{
				mInstance = new Localization();
			}
			return mInstance;
		}
	}

	Localization()
	{
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if ( asset == null )
		{
			return;
		}
		foreach ( string rawLine in asset.text.Split('\n') )
		{
			string line = rawLine.Trim();
			int equals = line.IndexOf('=');
			if ( line.StartsWith("//") || equals < 0 )
			{
				continue;
			}
			texts[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
		}
	}

	/// <summary>
	/// The text for that key, or the key itself when it has none.
	/// </summary>
	public string Get(string key)
	{
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}
}
