/*
 * A jelly-ball tailer that carries two other tailers. Shot disables both carried tailers and moves
 * each toward a given position over 0.5 s while the state is SHOT. Each arrival calls
 * TailerMoveEnd, which spawns the bubble effect and starts ReturnImm. After 0.5 s, ReturnImm
 * starts a 1 s move to mTargetPosition and switches to JOIN, during which the carried tailers are
 * pinned to this object. ShotEnd returns the state to NONE, where the base tailer update moves
 * this object and the carried tailers follow it. GoalHit and Drop hand the carried tailers back
 * and release the bubble and this object; FeverIn hides them and FeverOut shows them again.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// 젤리볼
/// </summary>
public class BubbleTailer : Tailer
{
    private State mState = State.NONE;
    private enum State
    {
        SHOT,
        JOIN,
        NONE,
    }

    private TargetMoveControler mShotMoveControler;
    private TargetMoveControler[] mTailerMoveControlers;

    private Animatable mMyBubble;

    /// <summary>
    /// Slots for the two carried tailers: filled by Shot, cleared by Unspawn, GoalHit and Drop.
    /// </summary>
    public Tailer[] mTailers = new Tailer[2];

    /// <summary>
    /// Destination of the JOIN move. While the state is not NONE, SetOffset fills x and z and
    /// ActionProcess fills y.
    /// </summary>
    private Vector3 mTargetPosition = Vector3.one;

    protected override void Awake()
    {
        base.Awake();
        Count = 2;
        mCenterOffset = new Vector3(0f, 24.5f, 0f);

        mShotMoveControler = new TargetMoveControler();
        mTailerMoveControlers = new TargetMoveControler[2];
        mTailerMoveControlers[0] = new TargetMoveControler();
        mTailerMoveControlers[1] = new TargetMoveControler();

        SID = -1;
    }

    public override void Spawn()
    {
        base.Spawn();
    }

    public override void Unspawn()
    {
        base.Unspawn();

        // Stops a pending ReturnImm so it cannot start a join move after this object is unspawned.
        StopAllCoroutines();

        // An active join move is ended through ShotEnd, which resets the state to NONE.
        if (mShotMoveControler.IsIng == true)
        {
            ShotEnd(null);
        }

        if (mMyBubble != null)
        {
            CCSys.Unspawn(mMyBubble.gameObject);
            mMyBubble = null;
        }

        for (int ii = 0; ii < mTailers.Length; ++ii)
        {
            if (mTailers[ii] != null)
            {
                // Carried tailers are unspawned together with this object.
                CCSys.Unspawn(mTailers[ii].gameObject);
            }
            mTailers[ii] = null;
        }
    }

    public override void SetOffset(Vector3 offset)
    {
        if (mState == State.NONE)
            base.SetOffset(offset);
        else
        {
            // 조각조각 나려는 순간.. 즉 나온이후 또는 실패한 경우
            Distance = Character.Self.Distance - offset.x;
            // Example: with the player at x 500 and offset.x 64, the target x is 436; z sits one
            // unit past offset.z.
            mTargetPosition.x = Character.Self.Transform.position.x - offset.x;
            mTargetPosition.z = offset.z + 1f;
        }
    }

    public override void ActionProcess(CTAction action)
    {
        if (mState != State.NONE)
        {
            mTargetPosition.y = action.HEIGHT;
            // The height is also passed to the shot mover, so a join move already under way picks
            // it up.
            mShotMoveControler.SetOffset(action.HEIGHT);
        }
        else
        {
            base.ActionProcess(action);
        }
    }

    protected override void OnUpdate()
    {
        if (mState != State.NONE)
        {
            // Queued actions are consumed here instead of in the base update; ActionProcess then
            // routes them to the target height.
            PopAction();

            if (mState == State.SHOT)
            {
                //------------------------------------------
                for (int ii = 0; ii < mTailerMoveControlers.Length; ++ii)
                {
                    if (mTailerMoveControlers[ii].IsIng)
                        mTailerMoveControlers[ii].Process();
                }
            }
            else
            {
                if (mShotMoveControler.IsIng)
                {
                    mShotMoveControler.Process();

                    for (int ii = 0; ii < mTailers.Length; ++ii)
                    {
                        // Carried tailers are pinned to this object's position for the length of
                        // the join move.
                        mTailers[ii].Transform.position = Transform.position;
                    }
                }
            }
        }
        else
        {
            base.OnUpdate();
            for (int ii = 0; ii < mTailers.Length; ++ii)
            {
                mTailers[ii].Transform.position = Transform.position;
            }
        }

        if (mMyBubble != null)
        {
            // The bubble follows the center one unit lower on z.
            mMyBubble.transform.position = Center + new Vector3(0, 0, -1);
        }
    }

    /// <summary>
    /// This override and the three below are left empty, so base calls to set a bubble or play
    /// animations do nothing here.
    /// </summary>
    protected override void SetBubble()
    {
    }

    public override void PlayAnimation(string name, bool loop, float speed = 1f)
    {
    }

    public override bool IsPlay()
    {
        return false;
    }

    public override void SetAnimationSpeed(float speed)
    {
    }

    IEnumerator ReturnImm()
    {
        yield return new WaitForSeconds(0.5f);

        // Begin starts a 1 s move. The four points are then overwritten so the two inner points
        // coincide with the start and the target.
        mShotMoveControler.Begin(Transform, mTargetPosition, 1f, ShotEnd);
        mShotMoveControler.Points[0] = Transform.position;
        mShotMoveControler.Points[1] = Transform.position;
        mShotMoveControler.Points[2] = mTargetPosition;
        mShotMoveControler.Points[3] = mTargetPosition;

        // Set after the move begins; the JOIN branch of OnUpdate then advances mShotMoveControler.
        mState = State.JOIN;
    }

    public void Shot(Vector3 position, Tailer tailer1, Tailer tailer2)
    {
        Added = true;
        mState = State.SHOT;

        mTailers[0] = tailer1;
        mTailers[1] = tailer2;

        for (int ii = 0; ii < mTailers.Length; ++ii)
        {
            if (mTailers[ii] != null)
            {
                // Each carried tailer is stopped and disabled so that its own update stops driving
                // it while the mover carries it.
                mTailers[ii].Stop();
                mTailers[ii].enabled = false;
                mTailerMoveControlers[ii].Begin(mTailers[ii].Transform, position, 0.5f, TailerMoveEnd);
            }
        }
    }

    public void SetMyBubble()
    {
        if (mMyBubble != null)
        {
            CCSys.Unspawn(mMyBubble.gameObject);
            mMyBubble = null;
        }
        // Any earlier bubble is released first, so only one exists.
        mMyBubble = CCSys.Spawn<Animatable>("fx/tailerbubble");
        mMyBubble.transform.position = Center + new Vector3(0, 0, -2);
        mMyBubble.PlayAnimation("Generation", false);
		// Generation plays once, then Run is queued to loop.
		mMyBubble.PlayQueuedAnimation ("Run", true);
    }

    public void TailerMoveEnd(object param)
    {
        SetMyBubble();
        StartCoroutine(ReturnImm());
    }

    public void ShotEnd(object param)
    {
        mState = State.NONE;
    }

    public void GoalHit()
    {
        if (mState != State.NONE)
        {
            ShotEnd(null);
        }

        if (mMyBubble != null)
        {
            mMyBubble.PlayAnimation("Impact", false);
            // The delayed unspawn runs on the player, so it is not stopped along with this object;
            // the 1 s delay lets Impact play.
            Character.Self.StartCoroutine(Helper.AutoUnspawnObject(mMyBubble.gameObject, 1f));
            mMyBubble = null;
        }

        for (int ii = 0; ii < mTailers.Length; ++ii)
        {
            // Carried tailers are re-enabled and handed back before this object is unspawned.
            mTailers[ii].enabled = true;
            mTailers[ii] = null;
        }

        CCSys.Unspawn(gameObject);
    }

    public override void Drop()
    {
        if (mState != State.NONE)
        {
            ShotEnd(null);
        }

        for (int ii = 0; ii < mTailers.Length; ++ii)
        {
            if (mTailers[ii] != null)
            {
                mTailers[ii].enabled = true;
                // Each carried tailer is dropped as well.
                mTailers[ii].Drop();
                mTailers[ii] = null;
            }
        }

        if (mMyBubble != null)
        {
            mMyBubble.PlayAnimation("Impact", false);
            Character.Self.StartCoroutine(Helper.AutoUnspawnObject(mMyBubble.gameObject, 1f));
            mMyBubble = null;
        }

        CCSys.Unspawn(gameObject);
    }

    public override void FeverOut()
    {
        base.FeverOut();

        for (int ii = 0; ii < mTailers.Length; ++ii)
        {
            if (mTailers[ii] != null)
                mTailers[ii].gameObject.SetActive(true);
        }

        if (mMyBubble != null)
        {
            mMyBubble.gameObject.SetActive(true);
        }
        else
        {
            // If no bubble is left, FeverOut spawns a new one.
            SetMyBubble();
        }

        // Back to NONE, so the base update resumes moving this object.
        mState = State.NONE;
    }

    public override void FeverIn()
    {
        base.FeverIn();

        for (int ii = 0; ii < mTailers.Length; ++ii)
        {
            if (mTailers[ii] != null)
            {
                mTailers[ii].gameObject.SetActive(false);
                // Hidden tailers are moved here so that they reappear in place after fever.
                mTailers[ii].gameObject.transform.position = Transform.position;
            }
        }

        if (mMyBubble != null)
        {
            mMyBubble.gameObject.SetActive(false);
        }

        // Both kinds of mover are stopped so that no completion callbacks fire during fever.
        mShotMoveControler.Stop();

        for (int ii = 0; ii < mTailerMoveControlers.Length; ++ii)
            mTailerMoveControlers[ii].Stop();
    }
}
