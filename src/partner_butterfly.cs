/*
 * A partner that, after more than 20 seconds of timer outside death and fever, flies up, plays a
 * particle effect and enables a PointUpgrader child, then flies back to where it started. The same
 * timer, reset on arrival, measures the skill against SkillValue. mSkillState records the phase
 * (BEGIN rising, ING active, END returning), and each flight's completion callback advances it.
 * The upgrader turns on as soon as the partner arrives and is hidden once the stopped effect has
 * died out. FeverIn cancels everything.
 */
using UnityEngine;

public class partner_butterfly : Candymon
{
	private enum SkillState
	{
		NONE,
		BEGIN,
		ING,
		END,
	}

	private SkillState mSkillState = SkillState.NONE;
	private Timer mSkillTimer = new Timer();
	/// <summary>
	/// Child object placed 100 units ahead of the partner and kept inactive until the skill starts.
	/// </summary>
	private PointUpgrader mPointUpgrader;
	private Vector3 mReturnPosition;
	private ParticleSystem mSkillFx;
	public TargetMoveControler mSkillMoveControler;

	protected override void Awake()
	{
		base.Awake();
		mSkillMoveControler = new TargetMoveControler();
		mSkillFx = ((GameObject)GameObject.Instantiate(Resources.Load("FXs/FX_Candymon_Skill"))).particleSystem;
		mSkillFx.Stop(true);
		mSkillFx.transform.parent = transform;
		mSkillFx.transform.localPosition = new Vector3(15,45,-1);
	}

	protected override void Start()
	{
		GameObject obj = new GameObject("PointUpgrader");
		mPointUpgrader = obj.AddComponent<PointUpgrader>();
		mPointUpgrader.transform.parent = Transform;
        mPointUpgrader.transform.localPosition = new Vector3(100, 0, 0);
        mPointUpgrader.transform.localScale = Vector3.one;
		mPointUpgrader.Active(false);

		base.Start();
		mSkillTimer.Reset();
	}

	public override void ActionProcess(CTAction action)
	{
		if( mSkillState == SkillState.NONE )
		{
			base.ActionProcess(action);
		}
		else
		{
			mReturnPosition.y = action.HEIGHT;
			if( mSkillMoveControler.IsIng == true && mSkillState != SkillState.BEGIN )
			{
				mSkillMoveControler.SetOffset(action.HEIGHT);
			}
		}
	}

	public override void SetOffset(Vector3 offset)
	{
		if( mSkillState == SkillState.NONE )
		{
			base.SetOffset(offset);
		}
		else
		{
			Distance = Character.Self.Distance - offset.x;
			mReturnPosition.x = Character.Self.Transform.position.x - offset.x;
		}
	}

	public override void FeverOut()
	{
		base.FeverOut();
		mSkillTimer.Reset();
		mSkillFx.Stop(true);
	}

	public override void FeverIn()
	{
		base.FeverIn();

		if( mSkillState != SkillState.NONE )
		{
			Model.PlayAnimation("RUN", true);
		}

		mSkillFx.Stop(true);
		mPointUpgrader.Active(false);
		mSkillState = SkillState.NONE;
		mSkillMoveControler.Stop();
		mSkillTimer.Reset();
	}

	protected override void OnUpdate()
	{
		if( mSkillState == SkillState.NONE )
		{
			base.OnUpdate();
		}
		else
		{
			PopAction();
		}

		if( mSkillMoveControler.IsIng == true )
		{
			mSkillMoveControler.Process();
		}
		else if( mSkillState == SkillState.NONE )
		{
			if( Character.Self.mDeadControler.IsIng == false )
			{
				mSkillTimer.Update();
				// The comparison is strictly greater than 20, so the skill starts on the first
				// update after 20 seconds have passed.
				if( mSkillTimer.ElapsedTime > 20f )
				{
					mSkillTimer.Reset();

					if( Character.Self.mFeverControler.IsIng == false )
					{
						mSkillState = SkillState.BEGIN;
						mReturnPosition = Transform.position;
						mSkillMoveControler.Begin(Transform, new Vector3(210, 380, Transform.position.z), 1.0f, EndSkillMove);
					}
				}
			}
		}
		else if( mSkillState == SkillState.ING )
		{
			// The timer was reset in EndSkillMove, so here it counts the skill's own length until
			// ElapsedTime reaches SkillValue.
			mSkillTimer.Update();
			if( mSkillTimer.ElapsedTime >= SkillValue )
			{
				EndSkill();
			}
		}

		if( mPointUpgrader.gameObject.activeSelf == true )
		{
			// The upgrader is hidden only after the effect stopped in EndSkill has fully died out,
			// not at the moment the skill ends.
			if( mSkillFx.IsAlive(true) == false )
			{
				mPointUpgrader.gameObject.SetActive(false);
			}
		}
	}

	void EndSkill()
	{
		// Setting END before the return flight keeps OnUpdate from running the ING length check
		// again.
		mSkillState = SkillState.END;
		mSkillTimer.Reset();
		mSkillFx.Stop(true);
		Model.PlayAnimation("In position", true);
		mSkillMoveControler.Begin(Transform, mReturnPosition, 1.0f, ReturnSkillMove);
	}

	void EndSkillMove(object param)
	{
		mSkillState = SkillState.ING;

        CCSound.Play("p_pororong");

		Model.PlayAnimation("Skill", true);
		mSkillFx.Play(true);
		mPointUpgrader.Active(true);
		mSkillTimer.Reset();
	}

	void ReturnSkillMove(object param)
	{
		mSkillState = SkillState.NONE;
		Model.PlayAnimation("RUN", true);
	}
}
