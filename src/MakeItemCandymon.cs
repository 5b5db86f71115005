/*
 * A partner that, once its skill timer reaches SkillValue, flies to a fixed point, drops one or
 * two pickup items there and flies back to a stored return point. OnUpdate runs a state machine in
 * mSkillState. NONE runs the base behaviour and counts time, BEGIN covers the rise, ING is set
 * while EndSkillMove drops the items, and END covers the flight back. Each phase change comes from
 * a completion callback passed to mSkillMoveControler.Begin, and ReturnSkillMove restores NONE.
 * FeverIn abandons any phase and releases the spawned effects.
 */
using UnityEngine;

public class MakeItemCandymon : Candymon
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
	private Vector3 mReturnPosition;
	public TargetMoveControler mSkillMoveControler;
	/// <summary>
	/// Effects parented to the partner during the skill. Slot 0 is reused for the firing effect
	/// after the rise, and slot 1 only holds the second rising effect.
	/// </summary>
	private GameObject[] mFXs = new GameObject[2];

	/// <summary>
	/// Position in the rotating item list used by skill 25. It advances once per drop and wraps to
	/// 0 after the last entry.
	/// </summary>
	private int mLastItemIndex = 0;
    
	protected override void Awake()
	{
		base.Awake();
		mSkillMoveControler = new TargetMoveControler();
	}

	protected override void Start()
	{
		base.Start();
		mSkillTimer.Reset();
	}

	public override void ActionProcess(CTAction action)
	{
		// While a skill runs, base action handling is bypassed. Outside BEGIN, the action height
		// goes to the move controller so the flight back follows the runner's vertical offset.
		if( mSkillState == SkillState.NONE )
		{
			base.ActionProcess(action);
		}
		else if( mSkillMoveControler.IsIng == true && mSkillState != SkillState.BEGIN )
		{
			mSkillMoveControler.SetOffset(action.HEIGHT);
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
			// Distance keeps in step with the runner, so the actions are used on the flight back.
			// Only x of the return point tracks the runner; y keeps the height captured when the
			// skill began.
			Distance = Character.Self.Distance - offset.x;
			mReturnPosition.x = Character.Self.Transform.position.x - offset.x;
		}
	}

	public override void FeverOut()
	{
		base.FeverOut();
		mSkillTimer.Reset();
	}

	public override void FeverIn()
	{
		base.FeverIn();

		if( mSkillState != SkillState.NONE )
		{
			mSkillState = SkillState.NONE;
			Model.PlayAnimation("RUN", true);
			for( int i=0; i<mFXs.Length; ++i )
			{
				if( mFXs[i] != null )
				{
					CCSys.Unspawn(mFXs[i]);
					mFXs[i] = null;
				}
			}
		}

		mSkillState = SkillState.NONE;
		mSkillMoveControler.Stop();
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

		// While a flight is in progress it owns movement, and the early return keeps the countdown
		// from advancing.
		if( mSkillMoveControler.IsIng == true )
		{
			mSkillMoveControler.Process();

			return;
		}

		if( mSkillState == SkillState.NONE )
		{
            // The countdown pauses while an Obstructor exists or the character's death sequence is
            // running.
            if (Obstructor.Self == null && Character.Self.mDeadControler.IsIng == false)
            {
                mSkillTimer.Update();
            }

			if( mSkillTimer.ElapsedTime >= SkillValue )
			{
				mSkillTimer.Reset();

				Model.PlayAnimation("upward", false);
				mSkillState = SkillState.BEGIN;
				// The current position is stored as the target of the return flight, and SetOffset
				// keeps its x in step afterwards.
				mReturnPosition = Transform.position;
				// Flies toward (300, 280) at the current z, and EndSkillMove is called when this
				// move completes.
				mSkillMoveControler.Begin(Transform, new Vector3(300, 280, Transform.position.z), 2.27f, EndSkillMove);

				if( mFXs[0] != null ) CCSys.Unspawn(mFXs[0]);
				if( mFXs[1] != null ) CCSys.Unspawn(mFXs[1]);
				mFXs[0] = CCSys.Spawn("fx/partner_box2_fx_power_01");
				mFXs[1] = CCSys.Spawn("fx/partner_box2_fx_power_02");

				mFXs[0].transform.parent = Transform;
				mFXs[1].transform.parent = Transform;
				for( int i=0; i<mFXs.Length; ++i )
				{
					mFXs[i].transform.localPosition = new Vector3(0,30,-1);
				}

				Helper.SetAnimation(mFXs[0], "animation", false, 1.0f );
				Helper.SetAnimation(mFXs[1], "animation", false, 1.0f );
			}
		}
	}

	void EndSkill()
	{
		mSkillState = SkillState.END;
		mSkillTimer.Reset();
		Model.PlayAnimation("In position", false);
		Model.PlayQueuedAnimation("RUN", true);
		mSkillMoveControler.Begin(Transform, mReturnPosition, 1.0f, ReturnSkillMove);
	}

	void EndSkillMove(object param)
	{
		mSkillState = SkillState.ING;

		// Both rising effects are released. Slot 0 is refilled with the firing effect and slot 1
		// is nulled so later null checks treat it as empty.
		CCSys.Unspawn(mFXs[0]);
		CCSys.Unspawn(mFXs[1]);
		mFXs[1] = null;
		mFXs[0] = CCSys.Spawn("fx/partner_box2_fx_firing");
		mFXs[0].transform.parent = Transform;
		mFXs[0].transform.localPosition = new Vector3(0,30,-1);
		Helper.SetAnimation(mFXs[0], "animation", false, 1.0f );

        CCSound.Play("p_pororong");

		Model.PlayAnimation("Skill", false);

		SysTable.ITEM item = null;
		// Maps the skill id in Data to an item table entry. An id that is not listed leaves item
		// null, so nothing drops but the return flight still starts.
		switch(Data.Skill.ID)
		{
			case 4: item = SysTable.Get<SysTable.ITEM>(21); break;
			case 5: item = SysTable.Get<SysTable.ITEM>(26); break;
			case 6: item = SysTable.Get<SysTable.ITEM>(22); break;
			case 7: item = SysTable.Get<SysTable.ITEM>(5); break;
			case 8: item = SysTable.Get<SysTable.ITEM>(4); break;
			case 10: item = SysTable.Get<SysTable.ITEM>(2); break;
			case 12: item = SysTable.Get<SysTable.ITEM>(23); break;
			case 14: item = SysTable.Get<SysTable.ITEM>(27); break;
			case 15: item = SysTable.Get<SysTable.ITEM>(28); break;
			case 17: item = SysTable.Get<SysTable.ITEM>(24); break;
			case 22: item = SysTable.Get<SysTable.ITEM>(55); break;
			case 25:
				// Example: successive triggers give 5, 4, 55, 2, 27 and then 5 again, because the
				// index wraps when it reaches the list length of 5.
				int[] list = new int[]{ 5, 4, 55, 2, 27 };
				item = SysTable.Get<SysTable.ITEM>(list[mLastItemIndex]);
				++mLastItemIndex;
				if( mLastItemIndex >= list.Length ) mLastItemIndex = 0;
				break;
			case 26: item = SysTable.Get<SysTable.ITEM>(59); break;
		}

		if( item != null )
		{
			int count = 1;
			// These skill ids drop two copies of their item, and every other listed id drops one.
			if( Data.Skill.ID == 4 ||
				Data.Skill.ID == 5 ||
				Data.Skill.ID == 6 ||
                Data.Skill.ID == 14 ||
                Data.Skill.ID == 12 ||
                Data.Skill.ID == 17 )
			{
				count = 2;
			}

			for(int i=0; i<count; ++i)
			{
				GameObject obj = CCSys.Spawn(item.PrefabName, Transform.position);
				// Each item starts 100 units above the partner. DropItem gets a random jump power
				// and speed scale, so copies take slightly different arcs.
				obj.transform.position = Transform.position + new Vector3(0,100,0);

				DropItem drop = obj.GetComponent<DropItem>();
				drop.mDirection = 1;
				drop.mLimitY = 120;
				drop.mUseBounce = false;
				drop.mJumpPowor = Random.Range(4f, 5f);
				drop.mMovingScale = Random.Range(1.6f, 1.9f);
				drop.Drop(false);

				Item it = obj.GetComponent<Item>();
				it.SetDropFX();
			}
		}
		
		// The return flight starts right after the drop, so the ING state lasts only within this
		// call.
		EndSkill();
	}

	void ReturnSkillMove(object param)
	{
		// Returning to NONE lets OnUpdate resume the base behaviour and the countdown, and the
		// firing effect is released here.
		mSkillState = SkillState.NONE;
		CCSys.Unspawn(mFXs[0]);
		mFXs[0] = null;
	}
}
