/*
 * A partner that, after each 30 seconds of timer outside death and fever, flies to a fixed point,
 * plays a particle effect and enables a HurdleUpgrader child, then flies back. mSkillState tracks
 * the phases: BEGIN during the rise, ING while the skill runs, END during the return and NONE
 * otherwise. The skill length is measured as level-viewer distance, not time. Completion callbacks
 * passed to mSkillMoveControler.Begin advance the phases, and FeverIn cancels them. The upgrader
 * is switched off once the particle effect has fully died out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class partner_angel : Candymon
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
	private float mSkillStartPosition;
	public TargetMoveControler mSkillMoveControler;

	protected override void Awake()
	{
		base.Awake();
		mSkillMoveControler = new TargetMoveControler();
		// The effect is instantiated once and kept stopped as an offset child. Later phases only
		// play or stop it.
		mSkillFx = ((GameObject)GameObject.Instantiate(Resources.Load("FXs/FX_Candymon_Skill"))).particleSystem;
		mSkillFx.Stop(true);
		mSkillFx.transform.parent = transform;
		mSkillFx.transform.localPosition = new Vector3(15,45,-1);
	}

	protected override void Start()
	{
		// The upgrader lives on its own child object 100 units ahead of the partner and starts
		// inactive, with UseCoin off.
		GameObject obj = new GameObject("HurdleUpgrader");
		mHurdleUpgrader = obj.AddComponent<HurdleUpgrader>();
		mHurdleUpgrader.UseCoin = false;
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
				// The timer is reset even when fever blocks the skill, so the next attempt waits
				// another full 30 seconds.
				if( mSkillTimer.ElapsedTime >= 30f )
				{
					mSkillTimer.Reset();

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
			// Example: with SkillValue 5, the skill ends once the viewer has moved 160 units past
			// mSkillStartPosition.
			if( LevelViewer.Self.viewerPosition - mSkillStartPosition >= SkillValue * 32 )
			{
				EndSkill();
			}
		}

		if( mHurdleUpgrader.gameObject.activeSelf == true )
		{
			// The upgrader stays active until the effect and its children are no longer alive, so
			// it can remain on after EndSkill while existing particles finish.
			if( mSkillFx.IsAlive(true) == false )
			{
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

	void EndSkillMove(object param)
	{
		mSkillState = SkillState.ING;

        CCSound.Play("p_pororong");

		Model.PlayAnimation("Skill", true);
		mSkillStartPosition = LevelViewer.Self.viewerPosition;
		mSkillFx.Play(true);
		// The coroutine enables the upgrader after 0.8 seconds and restarts the distance count at
		// that moment, so the delay does not shorten the skill.
		StartCoroutine(ActiveHurdleUpgrader());
		mSkillTimer.Reset();
	}

	IEnumerator ActiveHurdleUpgrader()
	{
		yield return new WaitForSeconds(0.8f);
		mHurdleUpgrader.Active(true);
		mSkillStartPosition = LevelViewer.Self.viewerPosition;
	}

	void ReturnSkillMove(object param)
	{
		// Back in NONE, the base behaviour resumes and the 30-second countdown restarts from the
		// reset done in EndSkill.
		mSkillState = SkillState.NONE;
		Model.PlayAnimation("RUN", true);
	}
}
