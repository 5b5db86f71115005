/*
 * A partner that, after each 30 seconds of timer outside death and fever, flies up, plays a
 * particle effect and enables a coin-using HurdleUpgrader child 0.8 seconds after arrival. When
 * its timer reaches SkillValue it flies back. mSkillState records the phase (BEGIN rising, ING
 * active, END returning), and each flight's completion callback advances it. The upgrader stays on
 * until the effect has fully died out. FeverIn cancels the skill and disables the upgrader.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class partner_eley : Candymon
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
	private HurdleUpgrader mHurdleUpgrader;
	private ParticleSystem mSkillFx;
	private Vector3 mReturnPosition;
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
		GameObject obj = new GameObject("HurdleUpgrader");
		mHurdleUpgrader = obj.AddComponent<HurdleUpgrader>();
		// Unlike the angel partner's upgrader, this one has UseCoin set.
		mHurdleUpgrader.UseCoin = true;
        mHurdleUpgrader.transform.parent = Transform;
        mHurdleUpgrader.transform.localPosition = new Vector3(100, 0, 0);
        mHurdleUpgrader.transform.localScale = Vector3.one;
		mHurdleUpgrader.Active(false);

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
			// During a skill, the runner's action height updates the return point's y, so the
			// partner comes back at the current height.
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
		mHurdleUpgrader.Active(false);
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
				if( mSkillTimer.ElapsedTime >= 30f )
				{
					mSkillTimer.Reset();

					// The timer was already reset, so a skill blocked by fever waits another full
					// 30 seconds.
					if( Character.Self.mFeverControler.IsIng == false )
					{
						mSkillState = SkillState.BEGIN;
						mReturnPosition = Transform.position;
						mSkillMoveControler.Begin(Transform, new Vector3(210, 320, Transform.position.z), 1.0f, EndSkillMove);
					}
				}
			}
		}
		else if( mSkillState == SkillState.ING )
		{
			// The timer was reset in EndSkillMove, so here it measures the skill's length against
			// SkillValue.
			mSkillTimer.Update();
			if( mSkillTimer.ElapsedTime >= SkillValue )
			{
				EndSkill();
			}
		}

		if( mHurdleUpgrader.gameObject.activeSelf == true )
		{
			if( mSkillFx.IsAlive(true) == false )
			{
				// The upgrader is deactivated once the effect and its children are no longer
				// alive, which can be after the return flight has begun.
				mHurdleUpgrader.gameObject.SetActive(false);
			}
			else
			{
				mHurdleUpgrader.transform.localPosition = mHurdleUpgrader.transform.localPosition;
			}
		}
	}

	void EndSkill()
	{
		mSkillState = SkillState.END;
		mSkillTimer.Reset();
		mSkillFx.Stop();
		Model.PlayAnimation("In position", true);
		mSkillMoveControler.Begin(Transform, mReturnPosition, 1.0f, ReturnSkillMove);
	}

	IEnumerator ActiveHurdleUpgrader()
	{
		yield return new WaitForSeconds(0.8f);
		// The timer was reset at arrival, so this 0.8-second delay counts toward the skill length.
		mHurdleUpgrader.Active(true);
	}

	void EndSkillMove(object param)
	{
		mSkillState = SkillState.ING;

        CCSound.Play("p_pororong");

		Model.PlayAnimation("Skill", true);
		mSkillFx.Play();
		StartCoroutine(ActiveHurdleUpgrader());
		mSkillTimer.Reset();
	}

	void ReturnSkillMove(object param)
	{
		// Back in NONE, the base behaviour resumes and the 30-second countdown restarts.
		mSkillState = SkillState.NONE;
		Model.PlayAnimation("RUN", true);
	}
}
