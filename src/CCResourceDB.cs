using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// The resource records by sid and by model name, from Resources/Data/ResourceDB.txt: one
/// "sid,modelName,z,centerPivot,imageSizeX" a line, centerPivot 0 or 1. Loaded on first use.
/// </summary>
public static class CCResourceDB
{
	private static Dictionary<int, CCResourceRecord> recordsBySid = null;
	private static Dictionary<string, CCResourceRecord> recordsByModelName = null;

	/// <summary>
	/// The record for sid, or null.
	/// </summary>
	public static CCResourceRecord GetRecord(int sid)
	{
		if (recordsBySid == null)
			Load();

		CCResourceRecord record;
		if (recordsBySid.TryGetValue(sid, out record))
			return record;
		return null;
	}

	/// <summary>
	/// The record whose model name matches, ignoring case, or null.
	/// </summary>
	public static CCResourceRecord GetRecordByModelName(string modelName)
	{
		if (recordsBySid == null)
			Load();

		CCResourceRecord record;
		if (modelName != null && recordsByModelName.TryGetValue(modelName, out record))
			return record;
		return null;
	}

	private static void Load()
	{
		recordsBySid = new Dictionary<int, CCResourceRecord>();
		recordsByModelName = new Dictionary<string, CCResourceRecord>(StringComparer.OrdinalIgnoreCase);

		StringReader reader = Helper.LoadTextAsset("Data/ResourceDB");
		if (reader == null)
		{
			CCDebug.LogError("CCResourceDB: Data/ResourceDB is missing");
			return;
		}

		string line;
		while ((line = reader.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
				continue;

			string[] values = line.Split(',');
			int sid;
			float z;
			int imageSizeX;
			if (values.Length < 5
			    || !int.TryParse(values[0].Trim(), out sid)
			    || !float.TryParse(values[2].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out z)
			    || !int.TryParse(values[4].Trim(), out imageSizeX))
			{
				CCDebug.LogError(string.Format("CCResourceDB: bad line '{0}'", line));
				continue;
			}

			CCResourceRecord record = new CCResourceRecord();
			record.modelName = values[1].Trim();
			record.z = z;
			record.centerPivot = values[3].Trim() == "1";
			record.imageSizeX = imageSizeX;

			recordsBySid[sid] = record;
			recordsByModelName[record.modelName] = record;
		}
	}
}
