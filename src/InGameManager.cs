using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The run: builds what the run's scene held (the level, the managers, the HUD, the runner of the
/// selected character and its partner), sets it going and ends it when the runner's death ends.
/// </summary>
public class InGameManager : MonoBehaviour
{
	public static InGameManager Self;

	public int Score;

	/// <summary>
	/// Coins collected on the run.
	/// </summary>
	public int Coin;

	/// <summary>
	/// The tailers brought to the goal.
	/// </summary>
	public int SavedTailers;

	/// <summary>
	/// True once the run has ended.
	/// </summary>
	public bool IsOver;

	private void Awake()
	{
		Self = this;
		new HurdleManager();
		new GameObject("FXManager").AddComponent<FXManager>();
		new GameObject("ShapeSpawner").AddComponent<ShapeSpawner>();
		new GameObject("GroundManager").AddComponent<GroundManager>();
		// A hurdle death stops the background by its static speed; a new run scrolls it again.
		CCBackgroundSet.speed = 1f;
		Instantiate(Resources.Load("Backgrounds/Background"));
		Instantiate(Resources.Load("UI/HUD"));
		MakeCharacter();
		MakeCandymon();
		// The path the tailers waiting in their bubbles bob along.
		Instantiate(Resources.Load("Levels/TailerStay0"));
		new GameObject("LevelViewer").AddComponent<LevelViewer>();
	}

	/// <summary>
	/// SpeedControler eases the game speed from its own, which is 0 before the run; so the run
	/// starts at normal speed by a push, which it takes at once, let go a frame later.
	/// </summary>
	private void Start()
	{
		Character.Self.mSpeedControler.Push(1f);
		StartCoroutine(PopStartSpeed());
	}

	private IEnumerator PopStartSpeed()
	{
		yield return null;
		Character.Self.mSpeedControler.Pop();
	}

	/// <summary>
	/// The selected character: its row, skill and level, its model, and its own skill component.
	/// </summary>
	private void MakeCharacter()
	{
		SysTable.CHARACTER row = SysTable.Get<SysTable.CHARACTER>(Account.Instance.SelectCharacter);
		GameObject go = (GameObject)Instantiate(Resources.Load("Characters/Character"), new Vector3(200f, GroundManager.GroundY, 0f), Quaternion.identity);
		Character character = go.GetComponent<Character>();

		character.Data = new CharacterInfo();
		character.Data.Data = row;
		character.Data.Skill = SysTable.Get<SysTable.CHARACTERSKILL>(row.CharacterSkill);
		character.Data.SkillLevel = Math.Max(1, Account.Instance.GetCharacterLv(row.ID));
		character.Status.MaxCandyTime = row.CandypowerCount;
		character.Status.CandyTime = row.CandypowerCount;

		GameObject model = (GameObject)Instantiate(Resources.Load("Characters/" + row.ModelName));
		model.transform.parent = go.transform;
		model.transform.localPosition = Vector3.zero;
		character.mModels = new CharacterModel[] { model.GetComponent<CharacterModel>() };
		// The runner's own skill is the class its model is named after; the plain hooks otherwise.
		character.mImm = (CharacterImm)go.AddComponent(ClassNamed(row.ModelName, typeof(CharacterImm)));
		character.PlayAnimation(CharacterModel.TYPE.RUN);
		character.mImm.StartGame();
	}

	/// <summary>
	/// The selected partner, of the class its row names (a plain Candymon where there is none),
	/// following the runner in the first slot.
	/// </summary>
	private void MakeCandymon()
	{
		AHCandymonInfo select = Account.Instance.SelectPartner;
		SysTable.PARTNER row = SysTable.Get<SysTable.PARTNER>(select.Sid);
		GameObject go = (GameObject)Instantiate(Resources.Load("Characters/Candymon"), new Vector3(120f, GroundManager.GroundY, 1f), Quaternion.identity);
		GameObject model = Helper.CreateCandymonModel(row.ModelName);
		model.transform.parent = go.transform;
		model.transform.localPosition = Vector3.zero;

		Candymon candymon = (Candymon)go.AddComponent(ClassNamed(row.ModelName, typeof(Candymon)));
		candymon.Data = new PartnerInfo();
		candymon.Data.Data = row;
		candymon.Data.Skill = SysTable.Get<SysTable.PARTNERSKILL>(row.Skill);
		candymon.Data.SkillLevel = Math.Max(1, select.level);
		candymon.Model = model.GetComponent<Animatable>();
		if (candymon.Model == null)
			candymon.Model = model.AddComponent<Animatable>();
		candymon.Added = true;
		candymon.Model.PlayAnimation("RUN");
		Character.Self.mCandymon = candymon;
	}

	/// <summary>
	/// The class a table row names by its model name, where it is one of the base's; else the base.
	/// </summary>
	private static Type ClassNamed(string name, Type baseType)
	{
		Type type = Type.GetType(name);
		return type != null && type.IsSubclassOf(baseType) ? type : baseType;
	}

	/// <summary>
	/// The runner's death or the goal has ended the run; the account keeps the most tailers saved.
	/// </summary>
	public void EndRun()
	{
		IsOver = true;
		LevelViewer.Self.Speed = 0f;
		Account.Info info = Account.Instance.MyInfo;
		info.HighSavedTailers = Math.Max(info.HighSavedTailers, SavedTailers);
		Debug.Log(string.Format("Run over: score {0}, distance {1:0}, tailers saved {2} (best {3})", Score, Character.Self.Distance, SavedTailers, info.HighSavedTailers));
	}
}
