/*
 * A partner that, after each 25 seconds of timer outside death and fever, flies out to (550, 320),
 * shows a particle effect and enables a UFOBox child targeting this transform. When its timer
 * reaches SkillValue it turns both off and flies back. mSkillState records the phase, and each
 * flight's completion callback advances it. The effect's renderers are toggled directly: FeverOut
 * hides them and EndSkillMove shows them again before playing.
 */
using UnityEngine;

public class partner_et : Candymon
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
	private UFOBox mUFOBox;
	private Vector3 mReturnPosition;
	private ParticleSystem mSkillFx;
	/// <summary>
	/// Renderers under the effect, gathered once in Awake so FeverOut and EndSkillMove can toggle
	/// them without searching again.
	/// </summary>
	private Renderer[] mSkillFxRenderers;
	public TargetMoveControler mSkillMoveControler;

	protected override void Awake()
	{
		base.Awake();

		mSkillMoveControler = new TargetMoveControler();
		mSkillFx = ((GameObject)GameObject.Instantiate(Resources.Load("FXs/FX_Candymon_ET_Skill"))).particleSystem;
		mSkillFx.Stop(true);
		mSkillFx.transform.parent = transform;
		mSkillFx.transform.localPosition = new Vector3(0,-263,-50);
		mSkillFxRenderers = mSkillFx.GetComponentsInChildren<Renderer>();
	}

	protected override void Start()
	{
		GameObject obj = new GameObject("UFOBox");
		mUFOBox = obj.AddComponent<UFOBox>();
        mUFOBox.transform.parent = Transform;
        mUFOBox.transform.localPosition = new Vector3(0, 0, 0);
        mUFOBox.transform.localScale = Vector3.one;
		// The UFOBox gets this transform as its target and starts inactive.
		mUFOBox.mTargetTransform = Transform;
		mUFOBox.Active(false);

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

		for( int i=0; i<mSkillFxRenderers.Length; ++i )
			mSkillFxRenderers[i].enabled = false;
	}

	public override void FeverIn()
	{
		base.FeverIn();

		// RUN is played on every fever start, even when no skill was running.
		Model.PlayAnimation("RUN", true);
		mUFOBox.Active(false);
		mSkillState = SkillState.NONE;
		mSkillMoveControler.Stop();
		mSkillTimer.Reset();
		mSkillFx.Stop(true);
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
				if( mSkillTimer.ElapsedTime >= 25f )
				{
					mSkillTimer.Reset();

					if( Character.Self.mFeverControler.IsIng == false )
					{
						mSkillState = SkillState.BEGIN;
						mReturnPosition = Transform.position;
						// Both flights in this partner pass 2.0 as the time argument, where the
						// other partners pass 1.0.
						mSkillMoveControler.Begin(Transform, new Vector3(550, 320, Transform.position.z), 2.0f, EndSkillMove);
					}
				}
			}
		}
		else if( mSkillState == SkillState.ING )
		{
			mSkillTimer.Update();
			if( mSkillTimer.ElapsedTime >= SkillValue )
			{
				EndSkill();
			}
		}

		if( mUFOBox.gameObject.activeSelf == true )
		{
			mUFOBox.transform.localPosition = mUFOBox.transform.localPosition;
		}
	}

	void EndSkill()
	{
		mSkillState = SkillState.END;
		mSkillTimer.Reset();
		mSkillFx.Stop(true);
		Model.PlayAnimation("In position", true);
		mSkillMoveControler.Begin(Transform, mReturnPosition, 2.0f, ReturnSkillMove);
		// The UFOBox is deactivated at once when the skill ends, not after the effect dies out.
		mUFOBox.gameObject.SetActive(false);
	}

	void EndSkillMove(object param)
	{
		mSkillState = SkillState.ING;

        CCSound.Play("p_pororong");

		
		Model.PlayAnimation("Skill", true);

		// The renderers are re-enabled before Play because FeverOut may have disabled them.
		for( int i=0; i<mSkillFxRenderers.Length; ++i )
			mSkillFxRenderers[i].enabled = true;

		mSkillFx.Play();

		mUFOBox.Active(true);
		mSkillTimer.Reset();
	}

	void ReturnSkillMove(object param)
	{
		// Back in NONE, the base behaviour resumes and the 25-second countdown restarts.
		mSkillState = SkillState.NONE;
		Model.PlayAnimation("RUN", true);
	}
}
