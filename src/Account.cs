using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The player's account, loaded on first use from Resources/Data/Account.txt: "key=value" lines
/// (Level, HighScore, PointUpLv, FeverTimeUpLv, HighSavedTailers, Coin, Cash, SelectCharacter, SelectPartner) and
/// repeated "character=id,level" and "partner=sid,level" lines.
/// </summary>
public class Account
{
	public const int MaxLevel = 10;

	public class Info
	{
		public int HighSavedTailers;
	}

	private static Account instance = null;

	public static Account Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Account();
				instance.Load();
			}
			return instance;
		}
	}

	public int Level;
	public long HighScore;
	public int PointUpLv;
	/// <summary>
	/// The AVILITY level of the fever time.
	/// </summary>
	public int FeverTimeUpLv;
	public int Coin;
	public int Cash;
	public Info MyInfo = new Info();

	/// <summary>
	/// The chosen character's id.
	/// </summary>
	public int SelectCharacter;
	/// <summary>
	/// The chosen partner: the owned record, or a level 1 record when the partner is not owned;
	/// null when none is chosen.
	/// </summary>
	public AHCandymonInfo SelectPartner;

	public bool UseWalkTagItem;
	public SysTable.CHARACTER SelectWalkTagCharacter;
	public bool UseExpUpBoostItem;

	// Character id to level.
	private Dictionary<int, int> characters = new Dictionary<int, int>();
	private List<AHCandymonInfo> partners = new List<AHCandymonInfo>();

	public List<AHCandymonInfo> MyPartners()
	{
		return partners;
	}

	/// <summary>
	/// Level of an owned partner; 0 when it is not owned.
	/// </summary>
	public int GetPartnerLv(int sid)
	{
		for (int i = 0; i < partners.Count; ++i)
		{
			if (partners[i].Sid == sid)
				return partners[i].level;
		}
		return 0;
	}

	/// <summary>
	/// A partner from the capsule: a new one is owned at level 1, an owned one goes a level up, to
	/// MaxLevel.
	/// </summary>
	public void AddPartner(int sid)
	{
		for (int i = 0; i < partners.Count; ++i)
		{
			if (partners[i].Sid == sid)
			{
				partners[i].level = Mathf.Min(partners[i].level + 1, MaxLevel);
				return;
			}
		}
		partners.Add(new AHCandymonInfo(sid, 1));
	}

	/// <summary>
	/// Level of an owned character; 0 when it is not owned.
	/// </summary>
	public int GetCharacterLv(int id)
	{
		int level;
		return characters.TryGetValue(id, out level) ? level : 0;
	}

	public int GetCharacterCount()
	{
		return characters.Count;
	}

	public int GetMaxLevelCharacterCount()
	{
		int count = 0;
		foreach (KeyValuePair<int, int> pair in characters)
		{
			if (pair.Value >= MaxLevel)
				++count;
		}
		return count;
	}

	public int GetMaxLevelPartnerCount()
	{
		int count = 0;
		for (int i = 0; i < partners.Count; ++i)
		{
			if (partners[i].level >= MaxLevel)
				++count;
		}
		return count;
	}

	private void Load()
	{
		StringReader reader = Helper.LoadTextAsset("Data/Account");
		if (reader == null)
		{
			Debug.LogError("Account: Data/Account is missing");
			return;
		}

		int selectPartnerSid = 0;
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			int eq = line.IndexOf('=');
			if (eq <= 0)
				continue;

			string key = line.Substring(0, eq).Trim();
			string value = line.Substring(eq + 1).Trim();

			switch (key)
			{
			case "Level":				int.TryParse(value, out Level);						break;
			case "HighScore":			long.TryParse(value, out HighScore);				break;
			case "PointUpLv":			int.TryParse(value, out PointUpLv);					break;
			case "FeverTimeUpLv":		int.TryParse(value, out FeverTimeUpLv);				break;
			case "HighSavedTailers":	int.TryParse(value, out MyInfo.HighSavedTailers);	break;
			case "Coin":				int.TryParse(value, out Coin);						break;
			case "Cash":				int.TryParse(value, out Cash);						break;
			case "SelectCharacter":		int.TryParse(value, out SelectCharacter);			break;
			case "SelectPartner":		int.TryParse(value, out selectPartnerSid);			break;
			case "character":
			case "partner":
				string[] values = value.Split(',');
				int id, level;
				if (values.Length < 2 || !int.TryParse(values[0].Trim(), out id) || !int.TryParse(values[1].Trim(), out level))
				{
					Debug.LogError(string.Format("Account: bad line '{0}'", line));
					break;
				}
				if (key == "character")
					characters[id] = level;
				else
					partners.Add(new AHCandymonInfo(id, level));
				break;
			}
		}

		if (selectPartnerSid != 0)
		{
			for (int i = 0; i < partners.Count; ++i)
			{
				if (partners[i].Sid == selectPartnerSid)
					SelectPartner = partners[i];
			}
			if (SelectPartner == null)
				SelectPartner = new AHCandymonInfo(selectPartnerSid, 1);
		}
	}
}
