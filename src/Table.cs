/*
 * Loads comma-separated text tables into static dictionaries, one per row class, keyed by an
 * integer id, and offers lookups over them. SysTable.Load builds a fresh dictionary for each row
 * class and then calls DATA<T>.Load on each in a fixed order. Each call reads a text asset named
 * after the nested class, skips blank lines, and lets the row's Load override parse the fields.
 * Some rows fill static side indexes while they parse, and RANDOMBOOSTER rows look up skill rows,
 * so the skill tables must be filled first. Any exception is returned as text instead of being
 * thrown, and loaded stays false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SysTable
{
	/// <summary>
	/// Set only after every table has loaded without an exception. While it is true, Load returns
	/// an empty string at once and reads nothing again.
	/// </summary>
	public static bool loaded = false;
	
	/// <summary>
	/// Static fields of a generic class exist once per constructed type, so each row class T gets
	/// its own mDatas and its own Get, TryGet and Count.
	/// </summary>
	public class DATA<T> where T : TABLE, new()
	{
		/// <summary>
		/// Null until SysTable.Load assigns it. Calling Load, Get, TryGet or Count before that
		/// throws NullReferenceException.
		/// </summary>
		public static Dictionary<int, T> mDatas = null;
		
		public static void Load()
		{
			// Empties the table so that a direct reload replaces the rows. Without this, Add would
			// throw on the first id that already exists.
			mDatas.Clear();

			string TableName = typeof(T).ToString();

			// For a nested class, ToString gives a name such as "SysTable+LEVEL". Removing the
			// prefix leaves "LEVEL", so the asset path becomes "Tables/LEVEL".
			TableName = TableName.Remove(0, "SysTable+".Length);
			StringReader sReader = Helper.LoadTextAsset("Tables/" + TableName);
			string line;

			while ((line = sReader.ReadLine()) != null) {
				// Trim also removes a trailing carriage return, so whitespace-only lines count as
				// empty and are skipped.
				line = line.Trim ();
				if (line == "")
					continue;
				T data = new T();
				data.Load(line);
				// Add throws ArgumentException on a repeated ID. Parse errors inside data.Load
				// also throw. Either one stops this table partway, and the exception reaches the
				// catch in SysTable.Load.
				mDatas.Add(data.ID, data);
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException when the id is absent. Use TryGet where a missing row is
		/// expected.
		/// </summary>
		public static T Get(int id)
		{
			return mDatas[id];
		}

		/// <summary>
		/// Returns null for an absent id. The class constraint through TABLE is what allows null
		/// here.
		/// </summary>
		public static T TryGet(int id)
		{
			T value = null;
			mDatas.TryGetValue(id, out value);
			return value;
		}
		
		public static int Count()
		{
			return mDatas.Count;
		}
	}
	
	/// <summary>
	/// Returns the live dictionary itself, not a copy, so any change a caller makes is seen by
	/// every later lookup.
	/// </summary>
	public static Dictionary<int, T> Datas<T>() where T : TABLE, new()
	{
		return DATA<T>.mDatas;
	}
	
	public static T Get<T>(int id) where T : TABLE, new()
	{
		return DATA<T>.Get(id);
	}

	public static T TryGet<T>(int id) where T : TABLE, new()
	{
		return DATA<T>.TryGet(id);
	}
	
	public static int Count<T>() where T : TABLE, new()
	{
		return DATA<T>.Count();
	}
	
	/// <summary>
	/// Each override must set ID, because DATA&lt;T&gt;.Load stores the row under it. If ID is
	/// never set it stays 0, and a second such row throws on Add.
	/// </summary>
	public class TABLE
	{
		public int ID;
		
		public virtual void Load(string line)
		{
		}
	}
	
	/// <summary>
	/// Returns an empty string on success or when already loaded. Otherwise it returns the text of
	/// the first exception.
	/// </summary>
	public static string Load()
	{
		string ErrorString = string.Empty;
		if( loaded )
			return ErrorString;
		

		try
		{			
			// All dictionaries and the lookups filled beside them are created again on every
			// attempt that is not yet loaded. A retry after a failure therefore starts each table
			// empty.
			DATACASH.mDatasFromMarketID = null;
			FORTUNECANDY.OpenGroupList = null;
			DATA<LEVEL>.mDatas = new Dictionary<int, LEVEL>();
			DATA<AVILITY>.mDatas = new Dictionary<int, AVILITY>();
			DATA<ITEM>.mDatas = new Dictionary<int, ITEM>();
			DATA<TAILER>.mDatas = new Dictionary<int, TAILER>();
			DATA<CHARACTER>.mDatas = new Dictionary<int, CHARACTER>();
			DATA<CHARACTERSKILL>.mDatas = new Dictionary<int, CHARACTERSKILL>();
			DATA<PARTNER>.mDatas = new Dictionary<int, PARTNER>();
			DATA<PARTNERSKILL>.mDatas = new Dictionary<int, PARTNERSKILL>();
			DATA<BOOSTER>.mDatas = new Dictionary<int, BOOSTER>();
			DATA<RANDOMBOOSTER>.mDatas = new Dictionary<int, RANDOMBOOSTER>();
			DATA<HURDLE>.mDatas = new Dictionary<int, HURDLE>();
			DATA<BOSS>.mDatas = new Dictionary<int, BOSS>();
			DATA<OBJ>.mDatas = new Dictionary<int, OBJ>();
			DATA<SHOP>.mDatas = new Dictionary<int, SHOP>();
			DATA<DATACASH>.mDatas = new Dictionary<int, DATACASH>();
			DATA<FORTUNECANDY>.mDatas = new Dictionary<int, FORTUNECANDY>();
			DATA<CANDYBALL>.mDatas = new Dictionary<int, CANDYBALL>();
			DATA<ESCAPEBONUS>.mDatas = new Dictionary<int, ESCAPEBONUS>();
			DATA<INVITEREWARD>.mDatas = new Dictionary<int, INVITEREWARD>();
			DATA<ATTENDANCEEVENT>.mDatas = new Dictionary<int, ATTENDANCEEVENT>();
			DATA<EVENT>.mDatas = new Dictionary<int, EVENT>();
			DATA<FULLLEVEL>.mDatas = new Dictionary<int, FULLLEVEL>();



			// Order matters. RANDOMBOOSTER.Load calls Get on CHARACTERSKILL and PARTNERSKILL, and
			// those two load before it. Moving RANDOMBOOSTER above them would hit empty
			// dictionaries and throw KeyNotFoundException.
			DATA<LEVEL>.Load();
			DATA<AVILITY>.Load();
			Debug.Log("DATA<AVILITY>.Load()");
			DATA<ITEM>.Load();
			Debug.Log("DATA<ITEM>.Load()");
			DATA<TAILER>.Load();
			DATA<CHARACTER>.Load();
			DATA<CHARACTERSKILL>.Load();
			DATA<PARTNER>.Load();
			DATA<PARTNERSKILL>.Load();
			DATA<BOOSTER>.Load();
			DATA<RANDOMBOOSTER>.Load();
			DATA<HURDLE>.Load();
			DATA<BOSS>.Load();
			DATA<OBJ>.Load();
			DATA<SHOP>.Load();
			DATA<DATACASH>.Load();
			DATA<FORTUNECANDY>.Load();
			DATA<CANDYBALL>.Load();
			DATA<ESCAPEBONUS>.Load();
			DATA<INVITEREWARD>.Load();
			DATA<ATTENDANCEEVENT>.Load();
			DATA<EVENT>.Load();
			DATA<FULLLEVEL>.Load();

			// Reached only if every table above loaded, so a failure anywhere leaves loaded false
			// and the next call retries.
			loaded = true;
		}
		catch ( System.Exception e )
		{
			// Tables that loaded before the failure keep their rows. Tables after it stay empty
			// until a retry recreates them all.
			ErrorString = e.ToString();
		}
		
		return ErrorString;
	}
	
	//////////////////////////////////////////////////////////////////////////
	public class LEVEL : TABLE
	{
		public int LV = 1;
		public int XP;
		public float Lvbonus;
		public int Lvreward_gem;
		public int Lvreward_coin;

		/// <summary>
		/// Expects five columns: id, XP, bonus, gem reward and coin reward. LV simply copies the
		/// id. The bonus column must be a whole number, because it is parsed as int before being
		/// stored in the float.
		/// </summary>
		public override void Load(string line)
		{
			string[] values = line.Split(',');

			ID		= int.Parse(values[0]);
			LV		= ID;
			XP		= int.Parse(values[1]);
			Lvbonus = int.Parse (values [2]);
			Lvreward_gem = int.Parse (values [3]);
			Lvreward_coin = int.Parse (values [4]);
		}
	}

	public class BOOSTER : TABLE
	{
		/// <summary>
		/// Numbering starts at 1, so RANDOM is 6, CANDYPOWERPLUS is 7 and MAX is 8.
		/// </summary>
		public enum TYPE
		{
			EXPx2 = 1,
			ZETCOASTER,
			WALKTAG,
			ITEMTIME,
			LIFEPLUS,
			RANDOM,
			CANDYPOWERPLUS,

			MAX,
		}
		public string Name = string.Empty;
		public string IconName = string.Empty;
		public int BoosterEffect = -1;
		public int Value = -1;
		public int Cost;

		public int StringTableId;

		public override void Load(string line)
		{
			string[] values = line.Split(',');

			ID		= int.Parse(values[0]);
			Name    = values[1];
			IconName= values[2];
			BoosterEffect	= int.Parse(values[3]);
			// For the row whose id is 6 (RANDOM), column 4 is not parsed, so Value stays -1 and
			// that column may hold anything. The row still needs seven columns.
			if(ID != (int)TYPE.RANDOM)
				Value	= int.Parse(values[4]);
			Cost	= int.Parse(values[5]);
			StringTableId	= int.Parse(values[6]);
		}
	}
	
	public class RANDOMBOOSTER : TABLE
	{
		public string Name;
		public int SourceFile;// 캐릭터 or 캔디몬
		public CHARACTERSKILL CharacterSkill;
		public PARTNERSKILL PartnerSkill;
		public int SkillID;
		public int SkillLv;

		/// <summary>
		/// SourceFile 1 resolves SkillID against CHARACTERSKILL and 2 against PARTNERSKILL. Any
		/// other value leaves both skill references null. A SkillID that is missing from the chosen
		/// table throws and fails the whole load.
		/// </summary>
		public override void Load(string line)
		{
			string[] values = line.Split(',');
			
			ID					= int.Parse(values[0]);
			Name				= values[1];
			SourceFile			= int.Parse(values[2]);
			SkillID				= int.Parse(values[3]);
			if (SourceFile == 1)
				CharacterSkill = Get<CHARACTERSKILL>(SkillID);
			else if (SourceFile == 2)
				PartnerSkill = Get<PARTNERSKILL>(SkillID);
			SkillLv				= int.Parse(values[4]);
		}

		public static RANDOMBOOSTER GetRandom()
		{
			// The int overload of Random.Range excludes its upper bound, so Count + 1 lets every id
			// from 1 to Count be returned; ids are assumed to run from 1 without gaps.
			int _id = UnityEngine.Random.Range(1, SysTable.DATA<SysTable.RANDOMBOOSTER>.Count() + 1);
			// With an empty table, Range(1, 1) returns 1 and Get throws KeyNotFoundException.
			return Get<RANDOMBOOSTER>(_id);
		}
	}

	public class AVILITY : TABLE
	{
		public int LV;
		public float PointUp = 1.0f;
		public float XpUp = 1.0f;
		public float FeverTimeUp = 1.0f;
		public float CandyPowerUp = 1.0f;
		public int PointUpCost;
		public int XpUpCost;
		public int FeverTimeUpCost;
		public int CandyPowerUpCost;

		/// <summary>
		/// Expects nine columns. The first two value columns are percentages scaled by 0.01, so
		/// "150" becomes 1.5. The fever and candy-power values are kept exactly as written.
		/// </summary>
		public override void Load(string line)
		{
			string[] values = line.Split(',');
			
			ID		= int.Parse(values[0]);
			LV     = ID;
			PointUp = float.Parse(values[1]) * 0.01f;
			XpUp = float.Parse(values[2]) * 0.01f;
			FeverTimeUp = float.Parse(values[3]);
			CandyPowerUp = float.Parse(values[4]);
			PointUpCost = int.Parse(values[5]);;
			XpUpCost = int.Parse(values[6]);
			FeverTimeUpCost = int.Parse(values[7]);;
			CandyPowerUpCost = int.Parse(values[8]);
		}

	}

	public class ITEM : TABLE
	{
		/// <summary>
		/// Values run from NONE = 0 to SKILLITEM = 10.
		/// </summary>
		public enum TYPE
		{
			NONE = 0,
			ACTION,
			ATTACK,
			POINT,
			MEGAPOINT,
			SUPERPOINT,
			COIN,
			FEVER,
			CANDYPOWER,
			BIGCOIN,
			SKILLITEM,
		}
		public string Name = string.Empty;
		public string PrefabName = string.Empty;
		public ITEM.TYPE		Type;
		public float	Activitytime;
		public float	UnbeatablyTime;
		public int  	LifeCount;
		public int		Damage;
		public int		Point;
		public int		Coin;
		public int		FeverCount;
		public int		CandyPowerCount;

		public override void Load(string line)
		{
			string[] values = line.Split(',');
			
			ID		= int.Parse(values[0]);
			Name = values[1];
			PrefabName = values[2];
			// The cast does not check the range, so a number outside 0 to 10 is stored as an
			// unnamed TYPE value. Rows need twelve columns, 0 to 11.
			Type = (TYPE)int.Parse(values[3]);
			Activitytime = float.Parse(values[4]);
			UnbeatablyTime = float.Parse(values[5]);
			LifeCount = int.Parse(values[6]);
			Damage = int.Parse(values[7]);
			Point = int.Parse(values[8]);
			Coin = int.Parse(values[9]);
			FeverCount = int.Parse(values[10]);
			CandyPowerCount = int.Parse(values[11]);
		}
	}

	public class TAILER : TABLE
	{
		public string Name = string.Empty;
		public int Skill;
		public int SkillValue;
		public float UnbeatablyTime;
		public int EPoint;
		public int Point;
		public int FeverPoint;

		public override void Load(string line)
		{
			string[] values = line.Split(',');
			
			ID		= int.Parse(values[0]);
			Name    = values[1];
			// Column 2 is skipped and Skill comes from column 3, so rows still need nine columns,
			// 0 to 8.
			Skill	= int.Parse(values[3]);
			SkillValue	= int.Parse(values[4]);
			UnbeatablyTime	= float.Parse(values[5]);
			EPoint  = int.Parse(values[6]);
			Point   = int.Parse(values[7]);
			FeverPoint  = int.Parse(values[8]);
		}
	}

	public class HURDLE : TABLE
	{
		public string Name;
		public string ModelName;
		public int PointBroken;
		public string HurdleChangeCoin;
		public string HurdleChangeCandy;
		public int hurdle_dropcoinid;
		public int hurdle_dropcoin;
		public int hurdle_dropcandyid;
		public int hurdle_dropcandy;
		public int candytime_damage;


		public override void Load(string line)
		{
			string[] values = line.Split(',');

			ID = int.Parse(values[0]);
			Name = values[1];
			ModelName = values[2];
			PointBroken = int.Parse(values[3]);
			// Only the two change columns are trimmed. The name columns keep any surrounding
			// spaces. Rows need eleven columns.
			HurdleChangeCoin = values[4].Trim ();
			HurdleChangeCandy = values[5].Trim ();
			hurdle_dropcoinid = int.Parse (values [6]);
			hurdle_dropcoin = int.Parse (values [7]);
			hurdle_dropcandyid = int.Parse (values [8]);
			hurdle_dropcandy = int.Parse (values [9]);
			candytime_damage = int.Parse (values [10]);
		}
	}

	public class CHARACTER : TABLE
	{
		public string Name;
		public string ModelName;
		public string IconName;
		public int CandypowerCount;
		public int LifeCount;
		public int TailCount;
		public int CharacterSkill;
		public int CoinCost;
		public int CashCost;
		public int Open_Condition;
		public int Open_Level;
		public int Open_Point;
		public int Open_Partner;
		public int Open_CPointLv;
		public int Open_Friend;
		public int Open_Tailer;
		public int TextId;
		public float Protect_Size;
		public int ShopPosition;
		public float AnimationSpeed;

		public int MaxLvReward;

		
		public int Open_Character;	// 캐릭터 수
		public int Open_Charactermaxlv;	// 만렙 캐릭터 수
		public int Open_Partnermaxlv;	// 만렙 캔디몬 수

		public int SkillTextId;

		public string CharacterClass;
		public float class_addpoint;
		public int IsOpen;
		public int Is_addpoint;
		public string Bonus_points;

		/// <summary>
		/// The index i advances once per field, so the column order must match the order of the
		/// assignments. Rows need 31 columns, 0 to 30, and any extra columns are ignored.
		/// </summary>
		public override void Load(string line)
		{
			string[] values= line.Split(',');

			int i = 0;
			ID				= int.Parse(values[i++]);
			Name			= values[i++];
			ModelName		= values[i++];
			IconName		= values[i++];
			CandypowerCount = int.Parse(values[i++]);
			LifeCount		= int.Parse(values[i++]);
			TailCount		= int.Parse(values[i++]);
			CharacterSkill	= int.Parse(values[i++]);
			CoinCost		= int.Parse(values[i++]);
			CashCost		= int.Parse(values[i++]);
			Open_Condition	= int.Parse(values[i++]);
			Open_Level		= int.Parse(values[i++]);
			Open_Point		= int.Parse(values[i++]);
			Open_Partner	= int.Parse(values[i++]);
			Open_CPointLv 	= int.Parse(values[i++]);
			Open_Friend 	= int.Parse(values[i++]);
			Open_Tailer 	= int.Parse(values[i++]);
			TextId 			= int.Parse(values[i++]);
			Protect_Size 	= float.Parse(values[i++]);
			ShopPosition 	= int.Parse(values[i++]);
			AnimationSpeed 	= float.Parse(values[i++]);
			MaxLvReward 	= int.Parse(values[i++]);
			Open_Character 	= int.Parse(values[i++]);
			Open_Charactermaxlv 	= int.Parse(values[i++]);
			Open_Partnermaxlv 	= int.Parse(values[i++]);
			SkillTextId 	= int.Parse(values[i++]);
			CharacterClass 	= values[i++];

			// Maps the codes 1 to 5 to the letters a, b, c, s and r. For example, "4" becomes "s".
			// Any other text is kept unchanged.
			switch(CharacterClass) {
			case "1":
				CharacterClass = "a";
				break;

			case "2":
				CharacterClass = "b";
				break;

			case "3":
				CharacterClass = "c";
				break;

			case "4":
				CharacterClass = "s";
				break;

			case "5":
				CharacterClass = "r";
				break;
			}

			class_addpoint  = float.Parse (values [i++]);
			IsOpen 			= int.Parse (values [i++]);
			Is_addpoint 	= int.Parse (values [i++]);
			// Kept as raw text. Because the line is split on every comma, this last field can hold
			// no comma.
			Bonus_points 	= values [i++];
		}

		/// <summary>
		/// Returns true, usually with a message, when this character's threshold for its condition
		/// code is strictly greater than the account's current value. It returns false once the
		/// threshold is met; for example, Open_Level 10 with account level 10 gives false. Code 100
		/// always returns true with empty text. Code 999 always returns true with a fixed text.
		/// Code 5 and unlisted codes return false.
		/// </summary>
		public bool OpenCondition(out string text)
		{
			bool Result = false;
			text = string.Empty;

			switch( Open_Condition ) {
			case 1:
				if( Open_Level > Account.Instance.Level ) {
					text = string.Format("레벨 {0}달성", Open_Level);
					Result = true;
				}
				break;
			case 2:
				if( Open_Point > Account.Instance.HighScore ) {
					text = string.Format("점수 {0}달성", Open_Point);
					Result = true;
				}
				break;
			case 3:
				if( Open_Partner > Account.Instance.MyPartners().Count ) {
					text = string.Format("캔디몬 {0}마리 보유", Open_Partner);
					Result = true;
				}
				break;
			case 4:
				if( Open_CPointLv > Account.Instance.PointUpLv ) {
					text = string.Format("캔디점수 레벨 {0}달성", Open_CPointLv);
					Result = true;
				}
				break;
			case 5:
				break;
			case 6:
				// The account value is multiplied by 1000 before the comparison. For example,
				// HighSavedTailers 3 gives 3000, so an Open_Tailer of 2500 is met and returns
				// false, while 3500 returns true.
				if( Open_Tailer > Account.Instance.MyInfo.HighSavedTailers*1000 ) {
					text = string.Format("탈출테일러점수 {0}점", Open_Tailer);
					Result = true;
				}
				break;
				
			case 7:	// 캐릭터 수
				if ( Open_Character > Account.Instance.GetCharacterCount() )	{
					text = string.Format("캐릭터 {0}개 보유", Open_Character);
					Result = true;
				}
				break;
				
			case 8:	// 만렙 캐릭터 수
				if ( Open_Charactermaxlv > Account.Instance.GetMaxLevelCharacterCount() )	{
					text = string.Format("만랩캐릭터 {0}개 보유", Open_Charactermaxlv);
					Result = true;
				}
				break;
				
			case 9:	// 만렙 캔디몬 수 
				if ( Open_Partnermaxlv > Account.Instance.GetMaxLevelPartnerCount() )	{
					text = string.Format("만랩캔디몬 {0}개 보유", Open_Partnermaxlv);
					Result = true;
				}
				break;

			case 100:	//기본
				Result = true;
				break;

			case 999:
				text = "한정 판매!!";
				Result = true;
				break;
				
			}
			return Result;
		}

		public void SetAbilityLebels(UILabel[] labels, int lv = 0)
		{
			// Needs at least four labels. N0 adds group separators and drops decimals, so 1200
			// shows as "1,200" in cultures that use commas.
			labels[0].text = string.Format("{0:N0}", CandypowerCount );
			labels[1].text = string.Format("{0:N0}", LifeCount );
			labels[2].text = string.Format("{0:N0}", TailCount );

			// Get throws if CharacterSkill names no loaded CHARACTERSKILL row.
			var skillTable 	= Get<CHARACTERSKILL>(CharacterSkill);
			labels[3].text = StringTable.Get(skillTable.TextId2);

		}



	}
					   
	public class CHARACTERSKILL : TABLE
	{
		public string Name = string.Empty;
		public string type = string.Empty;
		public float[] C_upLv;
		public int[] C_upcostLv;
		public int TextId;
		public int TextId2;

		/// <summary>
		/// Expects 25 columns: id, name, type, ten per-level values, ten per-level costs and two
		/// text ids.
		/// </summary>
		public override void Load(string line)
		{
			
			string[] values = line.Split(',');
			
			int i = 0;
			
			ID		= int.Parse(values[i++]);
			Name	= values[i++];
			type	= values[i++];
			
			float upscale = 1f;
			// Percentage skills are stored as fractions, so "15" becomes 0.15. Any other type is
			// kept as written.
			if( type=="%" ) {
				upscale = 0.01f;
			}
			
			C_upLv = new float[10];
			C_upcostLv = new int[10];

			// Starts at 3 because the three fields above used columns 0 to 2.
			int idx = 3;
			for(int c=0; c<10; ++c)
				C_upLv[c] = float.Parse(values[idx++]) * upscale;	
			
			for(int c=0; c<10; ++c)
				C_upcostLv[c] = int.Parse(values[idx++]);
			
			TextId = int.Parse(values[idx++]);
			TextId2 = int.Parse(values[idx++]);
			
		}
		
		/// <summary>
		/// lv is 1-based and valid from 1 to 10. A value of 0 or 11 throws
		/// IndexOutOfRangeException.
		/// </summary>
		public float GetValue(int lv)
		{
			return C_upLv[lv-1];
		}

		public string GetText(int lv)
		{
			string Result = string.Empty;
			try 
			{
				// For these three ids, the text is filled with the level number itself rather than
				// the skill value.
				if(ID == 13 || ID == 14 || ID == 23) {
					Result = string.Format(StringTable.Get(TextId), lv);
				} else if(type == "%") {
					// Multiplies the stored fraction back by 100 and rounds to one decimal, so
					// 0.15 shows as 15.
					Result = string.Format(StringTable.Get(TextId), System.Math.Round(C_upLv[lv-1]*100, 1));
				} else {
					Result = string.Format(StringTable.Get(TextId), C_upLv[lv-1]);
				}
			}
			catch (System.Exception)
			{
				// Any failure, such as a bad format string or lv outside 1 to 10, yields this
				// fallback text plus the raw string-table entry and logs an error instead of
				// throwing.
				Result = "String Table Courrupt!";
				Result += "\n";
				Result += StringTable.Get( TextId );
				CCDebug.LogError( string.Format("Illegal format string\nTextId={0}\n\n{1}", TextId, StringTable.Get( TextId )) );
			}
			return Result;
		}
	}

	public class PARTNER : TABLE
	{
		public string Name;
		public string ModelName;
		public string IconName;
		public string PartnerClass;
		public int Skill;
		public int CoinCost;
		public int CashCost;
		public int TextId;
		public int BookTextId;
		public int MaxLvReward;
		
		/// <summary>
		/// Expects eleven columns. The class codes map differently from CHARACTER: 1 to 5 become b,
		/// c, d, a and s.
		/// </summary>
		public override void Load(string line)
		{
			
			string[] values = line.Split(',');
			
			int idx = 0;
			
			ID				= int.Parse(values[idx++]);
			Name			= values[idx++];
			ModelName		= values[idx++];
			IconName		= values[idx++];
			PartnerClass	= values[idx++];
			
			switch(PartnerClass) {
			case "1":
				PartnerClass = "b";
				break;
				
			case "2":
				PartnerClass = "c";
				break;
				
			case "3":
				PartnerClass = "d";
				break;
				
			case "4":
				PartnerClass = "a";
				break;

			case "5":
				PartnerClass = "s";
				break;
			}
			
			Skill			= int.Parse(values[idx++]);
			CoinCost		= int.Parse(values[idx++]);
			CashCost		= int.Parse(values[idx++]);
			TextId 			= int.Parse(values[idx++]);
			BookTextId 		= int.Parse(values[idx++]);
			MaxLvReward 	= int.Parse(values[idx++]);

		}

		public void SetAbilityLebels(UILabel[] labels)
		{
			// Shows the class letter in upper case followed by a suffix, so "s" becomes "S급".
			labels[0].text = string.Format("{0}급", PartnerClass.ToUpper() );

			var skillTable 	= Get<PARTNERSKILL>(Skill);
			labels[1].text = StringTable.Get(skillTable.TextId2);
		}
	}

	//////////////////////////////////////////////////////////////////////////
	public class FULLLEVEL : TABLE 
	{
		public string Name = string.Empty;
		public int  type;
		public int CPid;
		public int Cry;

		/// <summary>
		/// Expects five columns: id, name, type, CPid and Cry.
		/// </summary>
		public override void Load(string line) 
		{
			string[] values = line.Split(',');

			ID =int.Parse(values[0]);
			Name 	= values[1];
			type 	= int.Parse(values[2]);
			CPid 	= int.Parse(values[3]);
			Cry 	= int.Parse(values[4]);
		}
	}
	//////////////////////////////////////////////////////////////////////////
	public class PARTNERSKILL : TABLE
	{
		public string Name = string.Empty;
		public string type = string.Empty;
		public float[] P_upLv;
		public int[] P_upcostLv;
		public int TextId;
		public int TextId2;
		
		/// <summary>
		/// Uses the same 25-column layout and percentage scaling as CHARACTERSKILL.
		/// </summary>
		public override void Load(string line)
		{
			
			string[] values = line.Split(',');
			
			int i = 0;
			
			ID		= int.Parse(values[i++]);
			Name	= values[i++];
			type	= values[i++];
			
			float upscale = 1f;
			if( type=="%" ) {
				upscale = 0.01f;
			}
			
			P_upLv = new float[10];
			P_upcostLv = new int[10];
			
			int idx = 3;
			for(int c=0; c<10; ++c)
				P_upLv[c] = float.Parse(values[idx++])*upscale;	
			
			for(int c=0; c<10; ++c)
				P_upcostLv[c] = int.Parse(values[idx++]);
			
			TextId = int.Parse(values[idx++]);
			TextId2 = int.Parse(values[idx++]);
			
		}
		
		public float GetValue(int lv)
		{
			return P_upLv[lv-1];
		}

		/// <summary>
		/// Unlike CHARACTERSKILL.GetText, there is no fallback here. A bad format string, or lv
		/// outside 1 to 10, throws to the caller.
		/// </summary>
		public string GetText(int lv)
		{
			if( type=="%" )
				return string.Format(StringTable.Get(TextId), System.Math.Round(P_upLv[lv-1]*100, 1));
			else
				return string.Format(StringTable.Get(TextId), P_upLv[lv-1]);
		}
	}

	public class BOSS : TABLE
	{
		public string Name;
		public string ModelName;
		public int Hp;
		public int Point;
		public int[] DropItems;
		public float[] ItemRatios;
		public int TextId;
		public int ActionType;
		
		/// <summary>
		/// Expects 26 columns: five leading fields, ten drop item ids, ten ratios and the action
		/// type.
		/// </summary>
		public override void Load(string line)
		{
			string[] values = line.Split(',');

			int idx = 0;
			
			ID				= int.Parse(values[idx++]);
			Name			= values[idx++];
			ModelName       = values[idx++];
			Hp				= int.Parse(values[idx++]);
			Point			= int.Parse(values[idx++]);

			
			DropItems = new int[10];
			ItemRatios = new float[10];

			for(int c=0; c<10; ++c)
				DropItems[c] = int.Parse(values[idx++]);
			
			for(int c=0; c<10; ++c)
				ItemRatios[c] = float.Parse(values[idx++]);

			// Column 25, read after both ten-entry arrays.
			ActionType = int.Parse (values [idx++]);
		}
	}

	public class OBJ : TABLE
	{
		public enum TYPE
		{
			CAGE = 1,
			GATE
		}
		public string Name;
		public string ModelName;
		public TYPE Type = TYPE.CAGE;
		public int Open_Tailcount;
		public int Set_Tailcount;
		public string[] TailIDs;
		public int Point_cagebroken;
		
		/// <summary>
		/// Expects 19 columns: six leading fields, twelve tail ids kept as raw strings, and the
		/// cage-broken points. The Type cast does not check the range.
		/// </summary>
		public override void Load(string line)
		{
			int i = 0;

			string[] values = line.Split(',');
			
			ID				= int.Parse(values[i++]);
			Name			= values[i++];
			ModelName       = values[i++];
			Type			= (TYPE)int.Parse(values[i++]);
			Open_Tailcount  = int.Parse(values[i++]);
			Set_Tailcount	= int.Parse(values[i++]);
			TailIDs = new string[12];
			for(int c=0; c<12; ++c)
				TailIDs[c] = values[i++];
			Point_cagebroken = int.Parse(values[i++]);
		}
	}

	public class SHOP : TABLE
	{
		public enum SHOP_TYPE
		{
			GEM = 1,
			COIN,
			ENEGYCANDY
		}

		public string Name;
		public string IconName;
		public SHOP_TYPE ShopType = SHOP_TYPE.GEM;
		public string ItemClass;
		public int ItemBuyCount;
		public int FCandyPoint;
		public int PlayStoreID;
		public int AppStoreID;
		public int CashCost;
		public int Realprice_kr;
		public float Realprice_US;
		public int Realprice_Jp;

		public override void Load(string line)
		{
			int i = 0;
			
			string[] values = line.Split(',');
			
			ID				= int.Parse(values[i++]);
			Name			= values[i++];
			// Rows are split on commas, so a name cannot contain one. A "." in this column is
			// turned back into ",", so "1.000" shows as "1,000".
			Name			= Name.Replace(".", ",");
			IconName        = values[i++].ToLower();
			int temp		= int.Parse(values[i++]);
			// Values other than 1 to 3 leave ShopType at its GEM default. Rows need fourteen
			// columns.
			switch(temp) {
			case 1:
				ShopType = SHOP_TYPE.GEM;
				break;
			case 2:
				ShopType = SHOP_TYPE.COIN;
				break;
			case 3:
				ShopType = SHOP_TYPE.ENEGYCANDY;
				break;
			}

			ItemClass      = values[i++];
			ItemBuyCount   = int.Parse (values[i++]);
			FCandyPoint = int.Parse(values[i++]);
			PlayStoreID = int.Parse(values[i++]);
			AppStoreID = int.Parse(values[i++]);
			CashCost = int.Parse(values[i++]);
			Realprice_kr = int.Parse(values[i++]);
			Realprice_US = float.Parse(values[i++]);
			Realprice_Jp = int.Parse(values[i++]);
		}
	}

	public class DATACASH : TABLE
	{
		public string name;
		public string iconname;
		public int market_code;
		public string market_id;
		public int resultcash;
		public int price;
		public int spectialuse;
		public int Fcandy_point;
		public int TextID;
		public int changeidx;
		public DateTime startdate;
		public DateTime enddate;
		public int targetlv;


		public static Dictionary<string, DATACASH> mDatasFromMarketID = null;
		
		/// <summary>
		/// Rows need fourteen columns. The market lookup is created on the first row and set to
		/// null by SysTable.Load before each attempt, so it is rebuilt along with the table.
		/// </summary>
		public override void Load(string line)
		{
			if (mDatasFromMarketID == null) {
				mDatasFromMarketID = new Dictionary<string, DATACASH>();
			}
			
			int i = 0;
			
			string[] values = line.Split(',');
			
			ID				= int.Parse(values[i++]);
			name			= values[i++];
			iconname		= values[i++];
			market_code		= int.Parse(values[i++]);
			market_id		= values[i++];
			resultcash		= int.Parse(values[i++]);
			price			= int.Parse(values[i++]);
			spectialuse		= int.Parse(values[i++]);
			Fcandy_point	= int.Parse(values[i++]);

			TextID			= int.Parse(values[i++]);
			changeidx		= int.Parse(values[i++]);
			// Both dates go through DateTime.Parse. Text that cannot be parsed throws and fails
			// the whole load.
			startdate		= DateTime.Parse(values[i++]);
			enddate			= DateTime.Parse(values[i++]);
			targetlv		= int.Parse(values[i++]);
			
			// The key is market_id followed by the code as text. For example, "abc" with code 3
			// gives "abc3". A repeated key throws ArgumentException.
			mDatasFromMarketID.Add(market_id+market_code, this);
		}
		
		/// <summary>
		/// Returns null before any DATACASH row has loaded, or when no row matches. It builds the
		/// key the same way Load does.
		/// </summary>
		public static DATACASH Find(string market_id, int market_code)
		{
			if (mDatasFromMarketID == null) {
				return null;
			}
			
			DATACASH re = null;
			mDatasFromMarketID.TryGetValue(market_id+market_code, out re);
			
			return re;
		}
	}

	public class FORTUNECANDY : TABLE
	{
		public enum FCANDY_SOURCE
		{
			COIN = 1,
			BOOST = 2,
			CHARACTER = 3,
			CANDYMON = 4
		}

		public string Name;

		public FCANDY_SOURCE FcandySource = FCANDY_SOURCE.COIN;
		public int FcandyPrize;

		public int FcandyPrizeGroup;
		public float FcandyPrizeGroupRatio;
		public float FcandyRatio;

		public int OpenGroup;

		public static List<List<FORTUNECANDY>> OpenGroupList = null;
		

		
		/// <summary>
		/// Rows need eight columns. OpenGroupList is set to null by SysTable.Load before each
		/// attempt and recreated on the first row.
		/// </summary>
		public override void Load(string line)
		{
			if (OpenGroupList == null) {
				OpenGroupList = new List<List<FORTUNECANDY>>();
			}
			
			int i = 0;
			
			string[] values = line.Split(',');
			
			ID				= int.Parse(values[i++]);
			Name			= values[i++];
			FcandySource	= (FCANDY_SOURCE)int.Parse(values[i++]);
			FcandyPrize		= int.Parse(values[i++]);
			FcandyPrizeGroup = int.Parse(values[i++]);
			FcandyPrizeGroupRatio = float.Parse(values[i++]);
			FcandyRatio		= float.Parse(values[i++]);
			
			OpenGroup		= int.Parse(values[i++]);
			
			// Adds at most one list per row, so groups must appear in order, starting at 1 and
			// never skipping. For example, groups 1, 1, 2 give two lists holding two rows and one
			// row. A group of 3 while only one list exists adds a second list, then index 2
			// throws. A group of 0 or less also throws.
			if (OpenGroup > OpenGroupList.Count)
			{
				OpenGroupList.Add(new List<FORTUNECANDY>());
			}
			
			OpenGroupList[OpenGroup-1].Add( this );
		}
	}

	public class CANDYBALL : TABLE
	{
		public int Cball_class;
		public string Name;
		public int Cball_source;
		public int Cball_Prize;

		/// <summary>
		/// Expects five columns, with the class in column 1 before the name.
		/// </summary>
		public override void Load (string line)
		{
			int i = 0;
			
			string[] values = line.Split(',');
			
			ID = int.Parse(values[i++]);
			Cball_class = int.Parse (values [i++]);
			Name = values[i++];
			Cball_source = int.Parse(values[i++]);
			Cball_Prize = int.Parse (values [i++]);
		}
	}



	public class ESCAPEBONUS : TABLE
	{

		public int EscCount;
		public int EffColor;
		public int[] BonusItems;
		public int BonusBigCoin;
		public int BonusUltraCoin;
		
		/// <summary>
		/// Expects ten columns: id, escape count, color, five bonus item ids, then the two coin
		/// values.
		/// </summary>
		public override void Load (string line)
		{
			int i = 0;
			
			string[] values = line.Split(',');
		
			ID = int.Parse(values[i++]);

			EscCount = int.Parse (values [i++]);
			EffColor = int.Parse (values [i++]);

			BonusItems = new int[5];
			for (int cnt = 0; cnt < BonusItems.Length; cnt++) {
				BonusItems [cnt] = int.Parse (values [i++]);
			}

			BonusBigCoin = int.Parse (values [i++]);
			BonusUltraCoin = int.Parse (values [i++]);
		}
	}

	public class INVITEREWARD : TABLE
	{
		public enum TYPE
		{
			None = 0,
			Coin,
			Item,
			Character,
			CandyMon,
			RandomItem,
			EnergyCandy,
			FortunePoint,
			Diamond
		} 
	
		public int invitecount;
		public string reward_name;
		public TYPE reward_type;
		public int reward_id;
		public int reward_count;

		/// <summary>
		/// The table has no separate id column. The invite count in column 0 becomes the key, so
		/// each count may appear only once. Rows need five columns.
		/// </summary>
		public override void Load (string line)
		{
			int i = 0;
			
			string[] values = line.Split(',');
			
			invitecount = int.Parse(values[i++]);
			reward_name = values[i++];
			reward_type = (TYPE)int.Parse (values [i++]);
			reward_id = int.Parse (values [i++]);
			reward_count = int.Parse (values [i++]);

			ID = invitecount;
		}
	}

	public class ATTENDANCEEVENT : TABLE
	{
		public enum TYPE
		{
			None = 0,
			Coin,
			Item,
			Character,
			CandyMon,
			RandomItem,
			EnergyCandy,
			FortunePoint,
			Diamond
		} 
		
		public int attendancecount;
		public string reward_name;
		public TYPE reward_type;
		public int reward_id;
		public int reward_count;
		public int fortunepoint;

		
		/// <summary>
		/// Expects six columns. The attendance count becomes the key, so repeating a count throws
		/// on Add.
		/// </summary>
		public override void Load (string line)
		{
			int i = 0;
			
			string[] values = line.Split(',');
			
			attendancecount = int.Parse(values[i++]);
			reward_name = values[i++];
			reward_type = (TYPE)int.Parse (values [i++]);
			reward_id = int.Parse (values [i++]);
			reward_count = int.Parse (values [i++]);
			fortunepoint = int.Parse (values [i++]);


			ID = attendancecount;
		}
	}

	public class EVENT : TABLE
	{
		public enum CONDITIONTYPE
		{
			FRIEND_COUNT_GAME = 1,
			FRIEND_COUNT_ALL = 2,
			USER_LV = 3,
			ATTENDANCE = 4,
		}

		/// <summary>
		/// Diamond follows FortunePoint and so takes the value 8.
		/// </summary>
		public enum REWARDTYPE
		{
			None = 0,
			Coin = 1,
			Item = 2,
			Character = 3,
			CandyMon = 4,
			RandomItem = 5,
			EnergyCandy = 6,
			FortunePoint = 7,
			Diamond
		} 
		
		
		public string event_name;
		public int type;
		public CONDITIONTYPE condition_type;
		public int condition_id;
		public int condition_value;
		public string start_date;
		public string end_date;
		public REWARDTYPE reward_type;
		public int reward_id;
		public int reward_value;
		
		
		
		/// <summary>
		/// Expects eleven columns. The start and end dates are kept as raw strings and are not
		/// parsed.
		/// </summary>
		public override void Load (string line)
		{
			int i = 0;
			
			string[] values = line.Split(',');
			
			ID = int.Parse(values[i++]);
			event_name = values[i++];
			type = int.Parse(values[i++]);
			condition_type = (CONDITIONTYPE)int.Parse(values[i++]);
			condition_id = int.Parse(values[i++]);
			condition_value = int.Parse(values[i++]);
			start_date = values[i++];
			end_date = values[i++];
			reward_type = (REWARDTYPE)int.Parse(values[i++]);
			reward_id = int.Parse(values[i++]);
			reward_value = int.Parse(values[i++]);
			
		}

		/// <summary>
		/// Scans every row and returns the first one whose condition type and value both match, or
		/// null if none do. Dictionary enumeration order is not guaranteed, so if several rows
		/// match, which one is returned is not fixed.
		/// </summary>
		public static EVENT FindEvent(CONDITIONTYPE type, int conditionValue)
		{
			var data = Datas<SysTable.EVENT>();

			foreach( var d in data ) {
				if( d.Value.condition_type == type && d.Value.condition_value == conditionValue ) {
					return d.Value;
				}
			}
			return null;
		}

	}
	
	

}
