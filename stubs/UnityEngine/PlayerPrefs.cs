// Stand-in for Unity's PlayerPrefs: keys and values kept in a file in the persistent data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, string> Values()
		{
			if (values != null && loadedFrom == FilePath)
				return values;
			values = new Dictionary<string, string>();
			loadedFrom = FilePath;
			if (File.Exists(FilePath))
			{
				// One entry a line: the key, a tab, the value; tabs and newlines are escaped.
				foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0)
						values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
				}
			}
			return values;
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in Values())
				sb.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue)
		{
			int result;
			// Ints are kept as text here, so a number set by SetString reads back too; Unity keeps
			// types apart and returns the default.
			return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values()[key] = value;
			// Each set rewrites the file at once; Unity holds changes in memory until Save or
			// quit.
			Save();
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString(CultureInfo.InvariantCulture));
		}
	}
}
