using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The runner's fever. Items fill the gauge; a full gauge starts the fever as soon as no jet
/// bubble or jelly ball runs: the fever scene comes in (control FEVER), the runner flies on wings
/// (control WING) for the fever time, longer by the account's AVILITY FeverTimeUp, then the scene
/// goes out and the runner falls back to running. All along play runs at fever speed, the
/// tailers are hidden and the runner's hurdle destroyer knocks hurdles away.
/// </summary>
public class FeverControler
{
	public const int MaxGauge = 30;
	public const float FeverTime = 5f;

	/// <summary>
	/// The fever backdrop's fade out and in, as the scene comes in or goes out.
	/// </summary>
	public const float SceneTime = 1f;

	private enum STATE
	{
		NONE,
		IN,
		FLY,
		OUT,
	}

	private Character mCharacter;
	private STATE mState = STATE.NONE;
	private Timer mElapsedTime = new Timer();
	private float mTime;

	/// <summary>
	/// The tailers hidden by the fever, shown again at its end.
	/// </summary>
	private List<Tailer> mTailers;

	public int Gauge;

	public FeverControler(Character character)
	{
		mCharacter = character;
	}

	public bool IsIng
	{
		get { return mState != STATE.NONE; }
	}

	/// <summary>
	/// True while the fever scene comes in or goes out.
	/// </summary>
	public bool IsFeverScene
	{
		get { return mState == STATE.IN || mState == STATE.OUT; }
	}

	/// <summary>
	/// The gauge fills outside fever only.
	/// </summary>
	public void AddGauge(int count)
	{
		if (!IsIng)
			Gauge = Mathf.Min(Gauge + count, MaxGauge);
	}

	public void Process()
	{
		if (mState == STATE.NONE)
		{
			if (Gauge >= MaxGauge && !mCharacter.mJetBubbleControler.IsIng && !mCharacter.mJellyBallControler.IsIng)
				Begin();
			return;
		}

		mElapsedTime.Update();
		if (mState == STATE.IN && mElapsedTime.ElapsedTime >= SceneTime)
		{
			mState = STATE.FLY;
			mElapsedTime.Reset();
			mCharacter.SetWing();
		}
		else if (mState == STATE.FLY && mElapsedTime.ElapsedTime >= mTime)
		{
			mState = STATE.OUT;
			mElapsedTime.Reset();
			mCharacter.ChangeControl(Character.CONTROL.FEVER);
			mCharacter.mSpeedControler.EndFever();
			CCBackgroundSet.Self.ExitFeverMode(SceneTime * 0.5f, SceneTime * 0.5f, null, Color.white);
		}
		else if (mState == STATE.OUT && mElapsedTime.ElapsedTime >= SceneTime)
		{
			mState = STATE.NONE;
			foreach (Tailer tailer in mTailers)
				tailer.FeverOut();
			mCharacter.mImm.FerverExited();
			mCharacter.EndMode(Character.CONTROL.FEVER);
		}
	}

	private void Begin()
	{
		Gauge = 0;
		mTime = FeverTime * SysTable.Get<SysTable.AVILITY>(Mathf.Max(1, Account.Instance.FeverTimeUpLv)).FeverTimeUp;
		mState = STATE.IN;
		mElapsedTime.Reset();
		mCharacter.BeginMode(Character.CONTROL.FEVER);
		mCharacter.PlayAnimation(CharacterModel.TYPE.FEVER);
		mCharacter.mSpeedControler.StartFever();
		CCBackgroundSet.Self.EnterFeverMode(SceneTime * 0.5f, SceneTime * 0.5f, null, Color.white);
		mTailers = mCharacter.Tailers();
		foreach (Tailer tailer in mTailers)
			tailer.FeverIn();
		// Those FeverIn sent back to their pools are done with; the hidden ones come back at the end.
		mTailers.RemoveAll(t => t.pool != null && t.pool.available.Contains(t.gameObject));
		mCharacter.mImm.FeverEntered();
	}
}
