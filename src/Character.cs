using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The runner. One instance per run, reached through Self. Holds the runner's state, its
/// controllers, its data and status, and the calls the followers, hurdles and skills make on it.
/// </summary>
public class Character : MonoBehaviour
{
	public enum CONTROL
	{
		RUN,
		JUMP,
		WING,
		WIRE,
		SWIM,
		DIVE,
		FEVER,
		DEAD,
		JELLYBALL,
		JET,
		SKILL,
	}

	public static Character Self;

	/// <summary>
	/// Cached transform; its world position is the runner position.
	/// </summary>
	public Transform Transform;

	/// <summary>
	/// Total distance run, compared with CTAction.DISTANCE by the followers.
	/// </summary>
	public float Distance;

	/// <summary>
	/// Ground or water surface y under the runner.
	/// </summary>
	public float GroundPosition;

	/// <summary>
	/// Layer indices. HitLayer is the layer the runner currently touches.
	/// </summary>
	public int GroundLayer;
	public int HitLayer;
	public int InWaterInLayer;
	public int InWaterLayer;
	public int InWaterOutLayer;
	public int WaterLayer;

	/// <summary>
	/// The tailer whose skill is running without having joined the line, or null.
	/// </summary>
	public Tailer SkillTailer;

	public Candymon mCandymon;

	public SpeedControler mSpeedControler;
	public DeadControler mDeadControler;
	public FeverControler mFeverControler;
	public JellyBallControler mJellyBallControler;
	public JumpControler mJumpControler;
	public MagnetControler mMagnetControler;
	public JetBubbleControler mJetBubbleControler;
	public SwimControler mSwimControler;
	public DiveControler mDiveControler;
	public ShieldControler mShieldControler;
	public SuperShieldControler mSuperShieldControler;
	public TimeControler mRushControler;

	public CharacterModel[] mModels;

	/// <summary>
	/// The runner's own skill; a character without one has the plain CharacterImm.
	/// </summary>
	public CharacterImm mImm;

	public Vector3 mWingOffset;

	/// <summary>
	/// Candy time taken at each candy tick, once a second.
	/// </summary>
	public float PerDecreaseCandyTime = 4f;

	public CharacterInfo Data;
	public CharacterStatus Status;

	public CapsuleCollider Collider;

	private CONTROL mControl = CONTROL.RUN;
	private CONTROL mLastControl = CONTROL.RUN;
	private float mRunX;
	private float mCandyTick;
	private float mInvincibleTime;
	private Blinker mBlinker = new Blinker();

	/// <summary>
	/// Flight heights and speed of the floating controls: winged flight between its bottom and top
	/// (up while pressed), the jet bubble's and the jelly ball's heights.
	/// </summary>
	private const float WingBottom = 96f;
	private const float WingTop = 480f;
	private const float JetHeight = 240f;
	private const float JellyBallHeight = 160f;
	private const float FlySpeed = 480f;

	private bool mIsPressed;
	private float mShieldUnbeatablyTime;
	private Vector3 mColliderCenter;

	/// <summary>
	/// Knocks hurdles away ahead of the runner while fever, rush, a jet bubble or a jelly ball runs.
	/// </summary>
	private GameObject mHurdleDestroyer;

	/// <summary>
	/// The tailers following the runner, in the order of their slots.
	/// </summary>
	private List<Tailer> mLine = new List<Tailer>();

	/// <summary>
	/// The tailers flying to the goal once the runner has reached it.
	/// </summary>
	private List<Tailer> mSaved = new List<Tailer>();
	private bool mGoalReached;

	public CONTROL Control
	{
		get { return mControl; }
	}

	/// <summary>
	/// The control that was active before the last ChangeControl.
	/// </summary>
	public CONTROL LastControl
	{
		get { return mLastControl; }
	}

	/// <summary>
	/// World centre of the runner's hit box.
	/// </summary>
	public Vector3 Center
	{
		get { return Collider.bounds.center; }
	}

	public bool IsInvincible
	{
		get { return mInvincibleTime > 0f; }
	}

	private void Awake()
	{
		Self = this;
		Transform = transform;
		Collider = GetComponent<CapsuleCollider>();
		Status = new CharacterStatus();
		mRunX = Transform.position.x;

		GroundLayer = LayerMask.NameToLayer("Ground");
		WaterLayer = LayerMask.NameToLayer("Water");
		InWaterInLayer = LayerMask.NameToLayer("InWaterIn");
		InWaterLayer = LayerMask.NameToLayer("InWater");
		InWaterOutLayer = LayerMask.NameToLayer("InWaterOut");
		HitLayer = GroundLayer;

		mSpeedControler = new SpeedControler(this);
		mDeadControler = new DeadControler(this);
		mFeverControler = new FeverControler(this);
		mJellyBallControler = new JellyBallControler(this);
		mJumpControler = new JumpControler(this);
		mMagnetControler = new MagnetControler();
		MakeModeControlers();
	}

	private void MakeModeControlers()
	{
		mJetBubbleControler = new JetBubbleControler(this);
		mSwimControler = new SwimControler(this);
		mDiveControler = new DiveControler(this);
		mShieldControler = new ShieldControler(this);
		mSuperShieldControler = new SuperShieldControler(this);
		mRushControler = new TimeControler(this);
		mColliderCenter = Collider.center;

		// The destroyer takes its box from its collider where it wakes, at the origin, and then
		// goes with the runner.
		mHurdleDestroyer = new GameObject("HurdleDestroyer");
		BoxCollider box = mHurdleDestroyer.AddComponent<BoxCollider>();
		box.center = new Vector3(150f, 200f, 0f);
		box.size = new Vector3(500f, 600f, 1f);
		mHurdleDestroyer.AddComponent<HurdleDestroyer>();
		mHurdleDestroyer.transform.parent = Transform;
		mHurdleDestroyer.transform.localPosition = Vector3.zero;
		mHurdleDestroyer.SetActive(false);
	}

	private void Update()
	{
		mSpeedControler.Process();
		if (mDeadControler.IsIng)
		{
			mDeadControler.Process();
			return;
		}
		// The run has ended at the goal.
		if (InGameManager.Self.IsOver)
			return;

		Distance = LevelViewer.Self.viewerPosition;
		int barrierType;
		GameObject hitObject;
		GroundPosition = GroundManager.Self.GetGroundPosition(Transform.position, Collider.radius, out barrierType, out hitObject);
		HitLayer = GroundManager.Self.GetLayer(Transform.position);

		if (Input.GetMouseButtonDown(0))
			mImm.MouseDown();
		if (Input.GetMouseButtonUp(0))
		{
			mImm.MouseUp();
			mImm.MouseClick();
		}

		ProcessModes();
		ProcessWater();

		// Running off the edge of the ground starts a fall.
		if (mControl == CONTROL.RUN && GroundPosition < Transform.position.y)
			mJumpControler.BeginFall();
		mJumpControler.Process();

		if (mInvincibleTime > 0f)
		{
			mInvincibleTime -= Time.deltaTime;
			mBlinker.Process();
		}

		if (!IsInvincible)
		{
			// A hurdle met hurts the runner; the runner's skill decides how.
			Hurdle hurdle = HurdleManager.Self.Hit(Center, Collider.bounds.extents);
			if (hurdle != null && !GuardHurdle(hurdle))
			{
				mImm.SetDamage(hurdle);
				if (mDeadControler.IsIng)
					return;
			}
		}

		mCandyTick += Time.deltaTime;
		while (mCandyTick >= 1f)
		{
			mCandyTick -= 1f;
			mImm.DecreaseCandyTime();
		}

		// Below the screen's bottom the runner has fallen into a gap.
		if (Transform.position.y < 0f || Status.CandyTime <= 0f)
		{
			EndModes();
			mDeadControler.SetDead(DeadControler.TYPE.NORMAL);
			return;
		}

		Follow(mCandymon, new Vector3(80f, 0f, 1f));
		for (int i = 0; i < mLine.Count; i++)
			Follow(mLine[i], TailerSlot(i));
		// A skill tailer that found no room takes the slot after the line until it floats away.
		if (SkillTailer != null && !SkillTailer.Added)
			Follow(SkillTailer, TailerSlot(mLine.Count));
		CheckGoal();
	}

	/// <summary>
	/// A follower takes its slot behind the runner and this frame's action, which it replays when
	/// it reaches the runner's present distance.
	/// </summary>
	private void Follow(Tailer follower, Vector3 slot)
	{
		if (follower == null)
			return;
		follower.SetOffset(slot);
		follower.PushAction(CTAction.Get(Distance, Transform.position.y));
	}

	/// <summary>
	/// A tap jumps when the runner is on the ground.
	/// </summary>
	public void Jump()
	{
		if (mControl == CONTROL.RUN)
			mJumpControler.BeginJump();
	}

	/// <summary>
	/// Back on the ground after a jump or a fall.
	/// </summary>
	public void Land()
	{
		ChangeControl(CONTROL.RUN);
		PlayAnimation(CharacterModel.TYPE.RUN);
	}

	public void ChangeControl(CONTROL control)
	{
		mLastControl = mControl;
		mControl = control;
	}

	/// <summary>
	/// Box overlap of the runner's hit box with the box at center with half extents halfSize.
	/// </summary>
	public bool Hit(Vector3 center, Vector3 halfSize)
	{
		Bounds bounds = Collider.bounds;
		return Helper.Contains(bounds.center - bounds.extents, bounds.center + bounds.extents, center, halfSize);
	}

	/// <summary>
	/// Everything following the runner: the partner first, then the tailers of the line. The modes
	/// that act on the followers (fever, jet bubble, jelly ball) go through it.
	/// </summary>
	public List<Tailer> Followers()
	{
		List<Tailer> followers = new List<Tailer>();
		if (mCandymon != null)
			followers.Add(mCandymon);
		followers.AddRange(mLine);
		return followers;
	}

	/// <summary>
	/// Every tailer in the run: the followers, the skill tailer the runner holds outside the line,
	/// and the tailers out on the level. Fever reaches them all.
	/// </summary>
	public List<Tailer> Tailers()
	{
		List<Tailer> tailers = Followers();
		if (SkillTailer != null && !SkillTailer.Added)
			tailers.Add(SkillTailer);
		tailers.AddRange(LevelViewer.Self.Managed<Tailer>());
		return tailers;
	}

	/// <summary>
	/// Slot i of the line, as SetOffset takes it: 30 apart behind the partner's 80, each one deeper.
	/// </summary>
	private static Vector3 TailerSlot(int i)
	{
		return new Vector3(110f + 30f * i, 0f, 2f + i);
	}

	/// <summary>
	/// The tailers in the line, a bubble counting the two it carries.
	/// </summary>
	private int LineCount()
	{
		int count = 0;
		for (int i = 0; i < mLine.Count; i++)
			count += mLine[i].Count;
		return count;
	}

	/// <summary>
	/// A tailer touched by the runner joins the line while the line has room (the CHARACTER row's
	/// TailCount) and flies to its slot; with no room it flies to the slot after the line, then
	/// floats away.
	/// </summary>
	public void HitTailer(Tailer tailer)
	{
		Vector3 slot = TailerSlot(mLine.Count);
		tailer.Added = LineCount() + tailer.Count <= Data.Data.TailCount;
		if (tailer.Added)
			mLine.Add(tailer);
		// Hit takes the place from the runner, the slot the distance behind it.
		tailer.Hit(new Vector3(-slot.x, slot.y, slot.z));
	}

	/// <summary>
	/// The runner is hurt: the line drops its tailers, which land and float to be caught again.
	/// </summary>
	public void DropTailers()
	{
		for (int i = 0; i < mLine.Count; i++)
		{
			mLine[i].Added = false;
			mLine[i].Drop();
		}
		mLine.Clear();
	}

	/// <summary>
	/// At the jelly ball's end the single tailers of the line are shot in pairs into a BubbleTailer,
	/// which takes the first one's slot and follows as one tailer counting 2.
	/// </summary>
	public void ShootJellyBalls()
	{
		List<Tailer> singles = mLine.FindAll(t => t.Count == 1);
		for (int i = 0; i + 1 < singles.Count; i += 2)
		{
			Vector3 position = Transform.position + new Vector3(-30f * i, 120f, 1f);
			BubbleTailer bubble = CCSys.Spawn<BubbleTailer>("tailer_bubble", position);
			mLine[mLine.IndexOf(singles[i])] = bubble;
			mLine.Remove(singles[i + 1]);
			bubble.Shot(position, singles[i], singles[i + 1]);
		}
	}

	/// <summary>
	/// The level's goal on screen, scrolling with the level.
	/// </summary>
	private Vector3 GoalPosition()
	{
		return new Vector3(LevelViewer.Self.GoalX - LevelViewer.Self.viewerPosition, GroundManager.GroundY, 1f);
	}

	/// <summary>
	/// Reaching the level's goal, the tailers of the line fly to it and are saved (a bubble bursts and
	/// its two fly on); the run ends a second later, when they are there.
	/// </summary>
	private void CheckGoal()
	{
		if (mGoalReached)
		{
			for (int i = 0; i < mSaved.Count; i++)
				mSaved[i].SetGoalPosition(GoalPosition());
			return;
		}
		if (GoalPosition().x > Transform.position.x)
			return;

		mGoalReached = true;
		for (int i = 0; i < mLine.Count; i++)
		{
			InGameManager.Self.SavedTailers += mLine[i].Count;
			BubbleTailer bubble = mLine[i] as BubbleTailer;
			if (bubble != null)
			{
				mSaved.AddRange(bubble.mTailers);
				bubble.GoalHit();
			}
			else
				mSaved.Add(mLine[i]);
		}
		mLine.Clear();
		for (int i = 0; i < mSaved.Count; i++)
			mSaved[i].HitGoal(GoalPosition());
		Debug.Log(string.Format("Goal: {0} tailers saved", InGameManager.Self.SavedTailers));
		StartCoroutine(EndAtGoal());
	}

	private IEnumerator EndAtGoal()
	{
		yield return new WaitForSeconds(1f);
		if (!mDeadControler.IsIng)
			InGameManager.Self.EndRun();
	}

	/// <summary>
	/// No damage for time seconds, the models blinking every interval (0.1 s when 0).
	/// </summary>
	public void SetInvincible(float time, Color color, float interval = 0f)
	{
		mInvincibleTime = time;
		mBlinker.BeginAlpha(mModels[0], time, interval > 0f ? interval : 0.1f, color.a, null);
	}

	/// <summary>
	/// Knocks away every hurdle on screen, each scoring its points scoreMul times.
	/// </summary>
	public void ClearMonster(int scoreMul)
	{
		Vector3 half = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
		Hurdle hurdle;
		while ((hurdle = HurdleManager.Self.Hit(half, half)) != null)
		{
			hurdle.Hit(true);
			for (int i = 0; i < scoreMul; i++)
				hurdle.SetScore();
		}
	}

	public void PlayAnimation(CharacterModel.TYPE type)
	{
		PlayAnimation(CharacterModel.ClipName(type), CharacterModel.IsLoop(type));
	}

	public void PlayAnimation(string name, bool loop)
	{
		foreach (CharacterModel model in mModels)
			model.PlayAnimation(name, loop);
	}

	public void PlayQueuedAnimation(CharacterModel.TYPE type)
	{
		foreach (CharacterModel model in mModels)
			model.PlayQueuedAnimation(CharacterModel.ClipName(type), CharacterModel.IsLoop(type));
	}

	/// <summary>
	/// True while that animation is the one playing and has not ended.
	/// </summary>
	public bool IsPlaying(CharacterModel.TYPE type)
	{
		return IsPlay(CharacterModel.ClipName(type));
	}

	public bool IsPlay(string name)
	{
		return mModels[0].IsPlaying(name);
	}

	public void BeginDead()
	{
		ChangeControl(CONTROL.DEAD);
		mJumpControler.Stop();
		mImm.BeginDead();
	}

	/// <summary>
	/// The death is over: the runner's skill may revive it, or the run ends.
	/// </summary>
	public void EndDead()
	{
		mImm.EndDead();
		if (!mImm.Resurrection())
			InGameManager.Self.EndRun();
	}

	/// <summary>
	/// Back on its feet at its place with this much candy, the level going again.
	/// </summary>
	public void Resurrection(float candyPower)
	{
		mDeadControler.Reset();
		Status.CandyTime = candyPower;
		Transform.position = new Vector3(mRunX, GroundManager.GroundY, Transform.position.z);
		LevelViewer.Self.Speed = LevelViewer.FullSpeed;
		CCBackgroundSet.speed = 1f;
		ChangeControl(CONTROL.RUN);
		PlayAnimation(CharacterModel.TYPE.RUN);
		SetInvincible(2f, Color.white);
	}

	/// <summary>
	/// The named bone of the runner's model, or null if there is none.
	/// </summary>
	public Spine.Bone FindBone(string name)
	{
		return mModels[0].GetComponent<tk2dSpineSkeleton>().skeleton.FindBone(name);
	}

	public void DiveUp()
	{
		PlayAnimation("DIVE-UP", true);
	}

	public void DiveDown()
	{
		PlayAnimation("DIVE-DOWN", true);
	}

	/// <summary>
	/// Swimming and diving, the runner lies along its capsule.
	/// </summary>
	public void SetDiveColliderBounds()
	{
		SetSwimColliderBounds();
	}

	/// <summary>
	/// Control SWIM, from a jump or a dive.
	/// </summary>
	public void SetSwim()
	{
		mJumpControler.Stop();
		mDiveControler.End();
		ChangeControl(CONTROL.SWIM);
	}

	/// <summary>
	/// The dive into the water.
	/// </summary>
	public void SwimDown()
	{
		PlayAnimation("SWIM-DOWN", false);
	}

	/// <summary>
	/// Swimming at the surface.
	/// </summary>
	public void Swim()
	{
		ChangeControl(CONTROL.SWIM);
		Transform.localRotation = Quaternion.identity;
		PlayAnimation(CharacterModel.TYPE.SWIM);
	}

	public void SetSwimColliderBounds()
	{
		Collider.direction = 0;
		Collider.center = new Vector3(0f, Collider.radius, 0f);
	}

	/// <summary>
	/// The winged flight: up while pressed, down when not.
	/// </summary>
	public void SetWing()
	{
		BeginMode(CONTROL.WING);
		PlayAnimation(CharacterModel.TYPE.FEVER);
	}

	/// <summary>
	/// Dives into the water where the runner is.
	/// </summary>
	public void SetDive()
	{
		mSwimControler.SetDive();
	}


	/// <summary>
	/// The button is pressed (true) or let go: in water a press dives and a release rises, except
	/// where the water ends; winged flight reads it each frame.
	/// </summary>
	public void Press(bool down)
	{
		mIsPressed = down;
		if (mControl == CONTROL.SWIM && down && HitLayer != InWaterOutLayer)
		{
			ChangeControl(CONTROL.DIVE);
			mDiveControler.Begin();
			mDiveControler.Down();
		}
		else if (mControl == CONTROL.DIVE)
		{
			if (down)
				mDiveControler.Down();
			else
				mDiveControler.Up();
		}
	}

	/// <summary>
	/// An ACTION item starts the mode its prefab names, for its Activitytime; its UnbeatablyTime
	/// is the invincibility that goes with it (for the bubble shield, once the shield breaks). A jet
	/// bubble or a jelly ball does not start while another floating mode runs.
	/// </summary>
	public void BeginItem(SysTable.ITEM item)
	{
		bool floating = mFeverControler.IsIng || mJetBubbleControler.IsIng || mJellyBallControler.IsIng;
		switch (item.PrefabName)
		{
		case "item_magnet":
			mMagnetControler.Begin(item.Activitytime);
			break;
		case "item_shield":
			mShieldUnbeatablyTime = item.UnbeatablyTime;
			mShieldControler.Begin(item.Activitytime);
			break;
		case "item_supershield":
			mSuperShieldControler.Begin(item.Activitytime);
			SetInvincible(item.UnbeatablyTime, Color.white);
			break;
		case "item_rush":
			mSpeedControler.StartRush();
			mRushControler.Begin(item.Activitytime, null, mSpeedControler.EndRush);
			SetInvincible(item.UnbeatablyTime, Color.white);
			break;
		case "item_jetbubble":
			if (!floating)
				mJetBubbleControler.Begin(JetBubbleControler.TYPE.ITEM, item.Activitytime);
			break;
		case "item_jellyball":
			if (!floating)
				mJellyBallControler.Begin(item.Activitytime);
			break;
		}
	}

	/// <summary>
	/// A mode takes the runner: out of the water and any jump, into its control.
	/// </summary>
	public void BeginMode(CONTROL control)
	{
		LeaveWater();
		mJumpControler.Stop();
		ChangeControl(control);
	}

	/// <summary>
	/// The mode is over: if it still has the runner, it falls back to running.
	/// </summary>
	public void EndMode(CONTROL control)
	{
		if (mControl == control)
			mJumpControler.BeginFall();
	}

	/// <summary>
	/// The modes of items and fever, each frame: their timers, the shields, the magnet, the hurdle
	/// destroyer, and the flight of the floating controls.
	/// </summary>
	private void ProcessModes()
	{
		mFeverControler.Process();
		mJetBubbleControler.Process();
		mJellyBallControler.Process();
		mRushControler.Process();
		mMagnetControler.Process();
		mShieldControler.Process();
		mSuperShieldControler.Process();
		mHurdleDestroyer.SetActive(mFeverControler.IsIng || mRushControler.IsIng || mJetBubbleControler.IsIng || mJellyBallControler.IsIng);

		if (mControl == CONTROL.WING)
			FlyTo(mIsPressed ? WingTop : WingBottom);
		else if (mControl == CONTROL.JET)
			FlyTo(JetHeight);
		else if (mControl == CONTROL.JELLYBALL)
			FlyTo(JellyBallHeight);
	}

	/// <summary>
	/// A death ends the modes still on as their own ends would, before the death is chosen: the
	/// speed goes back to the level's and the followers are called back.
	/// </summary>
	private void EndModes()
	{
		mJetBubbleControler.End();
		mJellyBallControler.End();
		if (mRushControler.IsIng)
		{
			mRushControler.mState = TimeControler.STATE.END;
			mSpeedControler.EndRush();
		}
	}

	private void FlyTo(float y)
	{
		Vector3 position = Transform.position;
		float step = FlySpeed * Time.deltaTime;
		position.y = Mathf.Abs(y - position.y) <= step ? y : position.y + Mathf.Sign(y - position.y) * step;
		Transform.position = position;
	}

	/// <summary>
	/// True when a mode takes the hurdle met instead of the runner: a mode that knocks hurdles away
	/// knocks it away, and the bubble shield breaks on it, leaving the runner its invincibility.
	/// </summary>
	private bool GuardHurdle(Hurdle hurdle)
	{
		if (mHurdleDestroyer.activeSelf)
		{
			hurdle.Hit();
			return true;
		}
		if (mShieldControler.IsIng)
		{
			mShieldControler.Hit();
			SetInvincible(mShieldUnbeatablyTime, Color.white);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Water: running or jumping into it dives in; then the runner swims at the surface, and dives
	/// while pressed until it is back up; out of the water it falls back to running.
	/// </summary>
	private void ProcessWater()
	{
		bool inWater = HitLayer != GroundLayer;
		if (mControl == CONTROL.SWIM || mControl == CONTROL.DIVE)
		{
			if (!inWater)
			{
				LeaveWater();
				mJumpControler.BeginFall();
			}
			else if (mControl == CONTROL.SWIM)
				mSwimControler.Process();
			else
			{
				if (HitLayer == InWaterOutLayer)
					mDiveControler.Up();
				mDiveControler.Process();
				if (mDiveControler.mState == DiveControler.STATE.UP && Transform.position.y >= GroundPosition)
				{
					mDiveControler.End();
					Swim();
				}
			}
		}
		else if (inWater && (mControl == CONTROL.RUN || mControl == CONTROL.JUMP))
			SetDive();
	}

	/// <summary>
	/// Out of the water's controls: the dive trail stops and the runner stands upright again.
	/// </summary>
	private void LeaveWater()
	{
		mDiveControler.End();
		Transform.localRotation = Quaternion.identity;
		Collider.direction = 1;
		Collider.center = mColliderCenter;
	}
}
