using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's string table, read once from Resources/loca.txt (one key=text a line). A missing
/// id gives the id back.
/// </summary>
public static class LocaManager
{
	private static Dictionary<string, string> strings;

	private static Dictionary<string, string> Strings()
	{
		if(strings == null)
		{
			strings = new Dictionary<string, string>();
			TextAsset asset = (TextAsset)Resources.Load("loca");
			foreach(string line in asset.text.Split('\n'))
			{
				int separator = line.IndexOf('=');
				if(separator > 0)
				{
					strings[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r');
				}
			}
		}
		return strings;
	}

	public static string GetString(string id)
	{
		string text;
		return Strings().TryGetValue(id, out text) ? text : id;
	}

	public static bool Exists(string id)
	{
		return Strings().ContainsKey(id);
	}
}
