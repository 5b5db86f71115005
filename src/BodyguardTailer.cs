/*
 * A tailer that, when hit, rushes ahead of the player and then guards the player for SkillValue
 * seconds. The skill only starts if the tailer is not dropped and the player's jelly ball
 * controller is idle, and the player is made invincible for the same span. Hit starts a 0.2 s move
 * to a point 200 units ahead of the player. SkillMoveEnd, the move's completion callback, starts
 * the skill animation, sound and effect. OnUpdate then counts the time down, blinks the effect
 * near the end and hands control back to the return mover. FeverIn and HitGoal cancel the skill
 * and release the effect.
 */
using UnityEngine;
using Holoville.HOTween;

public class BodyguardTailer : Tailer
{
    private State mState;
    private enum State
    {
        NONE,
        USE_SKILL,
    }

    private TargetMoveControler mSkillMoveControler;

    private GameObject mFX;
    private Blinker mFxBlinker;

    /// <summary>
    /// Loaded in Start from SID; Hit and OnUpdate read SkillValue from it, so both rely on Start
    /// having run.
    /// </summary>
    private SysTable.TAILER mData;

    /// <summary>
    /// Reset in Hit but advanced only once the skill move has finished, so the countdown starts
    /// when the tailer arrives.
    /// </summary>
    private Timer mElapsedTime = new Timer();

    protected override void Awake()
    {
        base.Awake();
        mSkillMoveControler = new TargetMoveControler();
        mFxBlinker = new Blinker();
    }

    protected override void Start()
    {
        base.Start();
        mData = SysTable.Get<SysTable.TAILER>(SID);
    }

    public override void Unspawn()
    {
        CCSound.Stop("tail_wong", 0f, 0f);
        base.Unspawn();
    }

    public override void FeverOut()
    {
        base.FeverOut();
    }

    public override void FeverIn()
    {
        if (mFX != null)
        {
            CCSys.Unspawn(mFX);
            mFX = null;
        }

        mState = State.NONE;
        mSkillMoveControler.Stop();
        base.FeverIn();
    }

    protected override void OnUpdate()
    {
        if (mState == State.USE_SKILL)
        {
            if (mSkillMoveControler.IsIng)
            {
                mSkillMoveControler.Process();
            }
            else
            {
                mElapsedTime.Update();

                Vector3 position = Transform.position;

                // Only y is copied from the player, so the tailer keeps its own x and z and rides
                // at the player's height.
                position.y = Character.Self.Transform.position.y;
                Transform.position = position;

                // Example: SkillValue 5 with 3.5 s elapsed leaves 1.5, which is under 2, so the
                // blink starts with a 1.5 s duration.
                float time = mData.SkillValue - mElapsedTime.ElapsedTime;
                // The effect starts blinking during the last 2 s. The IsIng check keeps it from
                // being restarted every frame; Process runs the blink.
                if (time < 2f && mFxBlinker.IsIng == false)
                {
                    mFxBlinker.BeginAlpha(mFX.GetComponent<tk2dSpineSkeleton>(), time,
                        0.2f, 1f, null);
                }
                mFxBlinker.Process();

                if (time <= 0f)
                {
                    CCSound.Stop("tail_wong", 0f, 0f);

                    mState = State.NONE;
                    PlayAnimation("RUN", true, 1f);

                    // The return mover starts from where the skill ended; with the state back at
                    // NONE, base.OnUpdate drives the return from the next frame.
                    mReturnMoveControler.OriginalPosition = position;
                    mReturnMoveControler.UpdatePoints();

                    if (mFX != null)
                    {
                        CCSys.Unspawn(mFX);
                        mFX = null;
                    }
                }
                else
                {
                    // The effect sits one unit lower on z than the tailer and follows it while
                    // time remains.
                    position.z--;
                    mFX.transform.position = position;
                }
            }
        }
        else
        {
            base.OnUpdate();
        }
    }

    public override void Hit(Vector3 offset)
    {
        base.Hit(offset);

        if (IsDrop == false && Character.Self.mJellyBallControler.IsIng == false)
        {
            mState = State.USE_SKILL;
            mElapsedTime.Reset();
            mSkillMoveControler.Begin(Transform, Character.Self.Transform.position + new Vector3(200f, 0f, 0f), 0.2f, SkillMoveEnd);

            if (Added == false)
            {
                // The tailer is registered with the player only when it is not already Added.
                Character.Self.SkillTailer = this;
            }

            Character.Self.SetInvincible(mData.SkillValue, Color.white);
        }
    }

    private void SkillMoveEnd(object param)
    {
        PlayAnimation("SKILL", true);
        CCSound.Play("tail_wong");

        if (mFX != null)
        {
            // Any effect still alive is released first, so only one exists.
            CCSys.Unspawn(mFX);
        }
        mFX = CCSys.Spawn("fx/bodyguard", Transform.position);
    }

    public override void HitGoal(Vector3 position)
    {
        base.HitGoal(position);
        if (mFX != null)
        {
            CCSys.Unspawn(mFX);
            mFX = null;
        }

        PlayAnimation("RUN", true, 1f);
        mState = State.NONE;
        mSkillMoveControler.Stop();
    }
}
