using System.Collections.Generic;
using System.IO;

/// <summary>
/// Localized strings by id, from Resources/Strings/StringTable.txt: one "ID&lt;TAB&gt;text" a line.
/// Loaded on first use.
/// </summary>
public static class StringTable
{
	private static Dictionary<int, string> strings = null;

	/// <summary>
	/// The string for id, or string.Empty when the id is unknown.
	/// </summary>
	public static string Get(int id)
	{
		if (strings == null)
			Load();

		string text;
		if (strings.TryGetValue(id, out text))
			return text;
		return string.Empty;
	}

	private static void Load()
	{
		strings = new Dictionary<int, string>();

		StringReader reader = Helper.LoadTextAsset("Strings/StringTable");
		if (reader == null)
		{
			CCDebug.LogError("StringTable: Strings/StringTable is missing");
			return;
		}

		string line;
		while ((line = reader.ReadLine()) != null)
		{
			int tab = line.IndexOf('\t');
			if (tab <= 0)
				continue;

			int id;
			if (!int.TryParse(line.Substring(0, tab).Trim(), out id))
				continue;

			strings[id] = line.Substring(tab + 1).TrimEnd('\r');
		}
	}
}
