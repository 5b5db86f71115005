/*
 * Drives a collectible follower through its life. It drifts in a bubble along a looping path while
 * the level scrolls, and flies on a curve to its slot behind the player when hit. Then it either
 * stays in the chain or flies up and unspawns. Each frame, OnUpdate runs at most one mover, in
 * fixed priority: goal, jelly-ball in/out, drop, return, return-out, else stay. A queue of actions
 * keyed by distance sets the follower's height as the player advances. All overlap checks use the
 * collider bounds captured in Awake, not physics.
 */
using System.Collections.Generic;
using UnityEngine;

//*************************************************************
// 테일러
//*************************************************************
public class Tailer : Animatable {
    public int SID;
    /// <summary>
    /// Set in SetOffset to the player's distance minus offset.x; PopAction compares it against each
    /// action's DISTANCE.
    /// </summary>
    public float Distance;
    public Vector3 mOffset;
    public Transform Transform;
    private List<CTAction> mActions;
    /// <summary>
    /// When true, the follower stays in the chain: ReturnEnd marks it returned instead of flying it
    /// off, and FeverIn hides it instead of unspawning it.
    /// </summary>
    public bool Added;
    public bool IsDrop;
    public bool IsReturned;
    public TargetMoveControler mReturnMoveControler;
    public TargetMoveControler mReturnOutMoveControler;
    public TailerStayControler mStayMoveControler;
    public TargetMoveControler mGoalMoveControler;
    public PositionInOutControler mJellyBallInOutControler;
    public DropControler mDropControler;
    
    public SysTable.TAILER Data;
    public int Count = 1;
    private Animatable mBubble;
    private Shadow mShadow;
    protected Vector3 mCenterOffset;
    public Vector3 mSize;

    
    public Vector3 Center {
        get { return Transform.position + mCenterOffset; }
    }

    #region 오버라이드
    protected override void Awake() {
        base.Awake();
        Transform = transform;
        mActions = new List<CTAction>();
        mReturnMoveControler = new TargetMoveControler();
        mReturnOutMoveControler = new TargetMoveControler();
        mStayMoveControler = new TailerStayControler();
        mGoalMoveControler = new TargetMoveControler();
        mJellyBallInOutControler = new PositionInOutControler();
        mDropControler = new DropControler();
        // The bounds are read before the collider is destroyed; after this, only mCenterOffset and
        // mSize describe the hit area.
        mCenterOffset = collider.bounds.center - Transform.position;
        mSize = collider.bounds.extents;
        Destroy(collider);
    }
    protected virtual void Start() {
        if(SID > 0) { Data = SysTable.Get<SysTable.TAILER>(SID); }
    }
    /// <summary>
    /// Leaves the stay and drop movers running; each caller that needs those changed starts them
    /// again itself.
    /// </summary>
    public virtual void Stop() {
        mReturnMoveControler.Stop();
        mReturnOutMoveControler.Stop();
        mGoalMoveControler.Stop();
        mJellyBallInOutControler.Stop();
    }
    public override void Spawn() {
        Added = false;
        IsDrop = false;
        IsReturned = false;
        enabled = true;
        SetBubble();
        // Stay restarts from the current position, and Stop then clears any mover left over from a
        // previous life of a pooled object.
        mStayMoveControler.Begin(Transform);
        Stop();
        PlayAnimation("RUN");
    }
    public override void Unspawn() {
        ClearBubble(false);
        ActionClear();
        // Clearing the player's skill reference keeps a pooled, unspawned follower from being
        // treated as the active skill user.
        if (Character.Self.SkillTailer == this)
            Character.Self.SkillTailer = null;
    }

    private void ActionClear() {
        for (int i = 0; i < mActions.Count; ++i) {
            mActions[i].Release();
        }
        mActions.Clear();
    }

    #endregion


    //*************************************************************
    // 이벤트
    //*************************************************************

    public virtual void FeverOut() {
        gameObject.SetActive(true);
        ActionClear();
        PlayAnimation("RUN");
    }

    public virtual void FeverIn() {
        // Parks the follower high above the play area before it is unspawned or hidden.
        Transform.position = new Vector3(0f, 500f, 0f);
        if (!Added)
            CCSys.Unspawn(gameObject);
        else
            gameObject.SetActive(false);
        Stop();
    }

    public void JetBubbleOut() {
        Stop();
        Vector3 position = new Vector3(-300, 0, 0);
        position.z = Transform.position.z;
        // Moves to x = -300 at the current depth over one second.
        mJellyBallInOutControler.Begin(Transform, position, 1f);
    }

    public void JetBubbleIn() {
        // Read before Stop, which ends the in-out move too.
        bool isOut = mJellyBallInOutControler.IsIng;
        Stop();
        if (isOut) {
            // Retargets the running in-out move to the tailer's slot behind the runner and sends
            // it back in.
            mJellyBallInOutControler.OriginalPosition =
                Character.Self.Transform.position + new Vector3(-mOffset.x, mOffset.y, mOffset.z);
            mJellyBallInOutControler.In();
        }
    }

    public void JellyBallIn() {
        Stop();
        Vector3 targetPosition = Character.Self.Transform.position;
        // Random.Range on ints excludes its upper bound, so the jitter is -15 to 14.
        targetPosition.x += (float)UnityEngine.Random.Range(-15, 15);
        targetPosition.z = Transform.position.z;
        mJellyBallInOutControler.Begin(Transform, targetPosition, 1f);
    }

    public void JellyBallOut() {
        bool isOut = mJellyBallInOutControler.IsIng;
        Stop();
        if (isOut) {
            mJellyBallInOutControler.OriginalPosition =
                Character.Self.Transform.position + new Vector3(-mOffset.x, mOffset.y, mOffset.z);
            mJellyBallInOutControler.In();
        }
    }

    public virtual void SetOffset(Vector3 offset) {
        mOffset = offset;
        Distance = Character.Self.Distance - offset.x;
        // A running goal move wins; the offset and Distance are still stored but the position is
        // not touched.
        if (mGoalMoveControler.IsIng)
            return;
        if (mJellyBallInOutControler.IsIng) {
            // Example: player at x 100 and offset.x 40 put the follower, or its return target, at
            // x 60.
            mJellyBallInOutControler.OriginalPosition.x = Character.Self.Transform.position.x - offset.x;
        }
        else {
            if (mReturnMoveControler.IsIng) {
                mReturnMoveControler.TargetPosition.x = Character.Self.Transform.position.x - offset.x;
                mReturnMoveControler.TargetPosition.z = offset.z;
            }
            else if (!mReturnOutMoveControler.IsIng) {
                Vector3 position = Transform.position;
                position.x = Character.Self.Transform.position.x - offset.x;
                position.z = offset.z;
                Transform.position = position;
            }
        }
    }
    public void PushAction(CTAction action) {
        // PopAction assumes actions arrive in ascending DISTANCE order.
        mActions.Add(action);
    }

    public void PopAction() {
        int index = 0;
        CTAction prev = null;
        // Finds the last action whose DISTANCE is not past Distance. Example: actions at 100, 200
        // and 300 with Distance 250 stop at index 2, apply the one at 200, and remove 100 and 200,
        // leaving 300. If no action is past Distance yet, nothing is applied or removed.
        while (index < mActions.Count) {
            CTAction action = mActions[index];
            if (action.DISTANCE > Distance) {
                if (prev != null) {
                    // During the return flight the height is fed in as the curve's end offset
                    // instead of snapping.
                    if (mReturnMoveControler.IsIng) {
                        mReturnMoveControler.SetOffset(prev.HEIGHT + mOffset.y);
                    }
                    else {
                        ActionProcess(prev);
                    }
                    for (int i = 0; i < index; ++i) {
                        mActions[i].Release();
                    }
                    mActions.RemoveRange(0, index);
                }
                break;
            }
            prev = action;
            index++;
        }
    }

    public virtual void ActionProcess(CTAction action) {
        Vector3 position = Transform.position;
        position.y = action.HEIGHT + mOffset.y;

        // A follower still far ahead (x above 180) is pulled back to its slot behind the player.
        if (position.x > 180) {
            position.x = Character.Self.Transform.position.x - mOffset.x;
        }

        Transform.position = position;
    }

    public virtual void ReturnEnd(object param) {
        // Runs when the return curve ends; a dropped follower skips the extra item.
        if (!IsDrop && Character.Self.mCandymon.Data.Data.ID == 23) {
            SysTable.ITEM sysItem = SysTable.Get<SysTable.ITEM>(60);
            GameObject itemObject = CCSys.Spawn(sysItem.PrefabName, Transform.position);
            itemObject.transform.position = new Vector3(-10f, 90f, -1f) + Character.Self.mCandymon.Transform.position;
            DropItem dropItem = itemObject.GetComponent<DropItem>();
            dropItem.Drop(false);
            dropItem.DisableItem();
            dropItem.mDirection = 1f;
            dropItem.mLimitY = -1000f;
            dropItem.mLimitX = Character.Self.Center.x;
            dropItem.mUseBounce = false;
            dropItem.mJumpPowor = 7f;
            dropItem.mMovingScale = 0.3f;
            dropItem.mUseGround = false;
        }
        // A follower not in the chain gets its bubble back and rises 500 units over 4 s, then
        // ReturnOutEnd unspawns it.
        if (!Added) {
            SetBubble();
            mReturnOutMoveControler.Begin(Transform, Transform.position + new Vector3(0f, 500f, 0f), 4f, ReturnOutEnd);
        }
        else {
            IsReturned = true;
        }
    }

    public virtual void ReturnOutEnd(object param) {
        CCSys.Unspawn(gameObject);
    }

    protected virtual void OnUpdate() {
        if (mGoalMoveControler.IsIng) {
            mGoalMoveControler.Process();
        }
        else if (mJellyBallInOutControler.IsIng) {
            ActionClear();
            mJellyBallInOutControler.Process();
            Vector3 position = Transform.position;
            // During jelly-ball moves the height tracks the player every frame, overriding the
            // curve's y.
            position.y = Character.Self.Transform.position.y;
            Transform.position = position;
        }
        else if (mDropControler.IsIng) {
            mDropControler.Process();
        }
        else if (mReturnMoveControler.IsIng) {
            PopAction();
            mReturnMoveControler.Process();
        }
        else if (mReturnOutMoveControler.IsIng) {
            mReturnOutMoveControler.Process();
        }
        else {
            // Only a follower still in its bubble drifts and can be touched by the player.
            if (mBubble != null) {
                mStayMoveControler.Process();

                if (Character.Self.Hit(Center, mSize)) {
                    Character.Self.HitTailer(this);
                }
            }
            PopAction();
        }
        // The bubble follows Center one unit nearer on z, whichever mover ran this frame.
        if (mBubble != null)
            mBubble.transform.position = Center + new Vector3(0, 0, -1f);
    }

    protected override void Update() {
        base.Update();
        // Nothing moves while the level or game time is paused.
        if (LevelViewer.Self.Speed == 0f || Time.timeScale == 0f) { return; }

        OnUpdate();
    }

    //*************************************************************
    // 처리
    //*************************************************************

    public virtual void Hit(Vector3 offset) {
        CCSound.Play("tail_ppok");
        mOffset = offset;
        LevelViewer.Self.MakeUnmanaged(gameObject);
        Vector3 position = Character.Self.Transform.position;
        Vector3 target = position + offset;
        // The curve targets the player's position plus offset as it is now; SetOffset later
        // corrects the target x and z as the player moves.
        mReturnMoveControler.Begin(Transform, target, 0.8f, ReturnEnd);
        ClearBubble(true);
    }

    protected virtual void SetBubble() {
        // Does nothing if a bubble already exists, so repeated calls don't stack bubbles.
        if (mBubble == null) {
            mBubble = CCSys.Spawn<Animatable>("fx/tailerbubble");
            mBubble.transform.position = Center + new Vector3(0, 0, -1f);
            mBubble.PlayAnimation("Generation", false);
            mBubble.PlayQueuedAnimation("Run", true);
        }
    }

    public void ClearBubble(bool animation = true) {
        if (mBubble != null) {
            if (animation) {
                mBubble.PlayAnimation("Impact");
                // The unspawn coroutine runs on Character.Self, so it is not stopped if this
                // follower is deactivated.
                Character.Self.StartCoroutine(Helper.AutoUnspawnObject(mBubble.gameObject, 1));
            } else {
                CCSys.Unspawn(mBubble.gameObject);
            }
            mBubble = null;
        }
    }

    #region 골인일경우
    public virtual void HitGoal(Vector3 position) {
        mGoalMoveControler.Begin(Transform, position, 1f, GoalIn);
    }

    public virtual void GoalIn(object param) {
    }

    public void SetGoalPosition(Vector3 position) {
        if (mGoalMoveControler.IsIng) {
            // Only TargetPosition changes; the curve's Points are not recomputed, so the new
            // position applies at the final snap.
            mGoalMoveControler.TargetPosition = position;
        }
        else {
            Transform.position = position;
        }

    }
    #endregion

    #region 드롭일경우
    public virtual void Drop() {
        Stop();
        ActionClear();
        IsDrop = true;
        IsReturned = false;
        SetBubble();
        mDropControler.Begin(Transform, EndDrop);
    }

    void EndDrop() {
        // Landing below y 0 removes the follower; otherwise it drifts again and LevelViewer
        // manages it again.
        if (Transform.position.y < 0) {
            CCSys.Unspawn(gameObject);
        }
        else {
            mStayMoveControler.Begin(Transform);
            LevelViewer.Self.MakeManaged(gameObject);
        }
    }
    #endregion
}

// Stay가 있을경우 위치 고정용으로 정해진 위치에 따른 움직임을 처리하는
// 가상의 위치에 컨트롤러를 생성한다.
public class TailerStayControler {
    public Transform TatgetTransform;
    public Vector3 OffsetPosition;
    private float mElapsedTime;
    private float mTime;

    private int mPathIndex;
    private int mLastPathIndex;

    /// <summary>
    /// Static, so the path is looked up once and shared by every follower.
    /// </summary>
    private static Vector3[] mPath = null;

    public void Begin(Transform tatgetTransform) {
        TatgetTransform = tatgetTransform;
        OffsetPosition = TatgetTransform.position;
        if (mPath == null) {
            mPath = iTweenPath.GetPath("TailerStay0");
        }
        mPathIndex = 1;
        mLastPathIndex = 0;
    }

    public void Process() {
        // Scrolls the drift origin left at the level's speed, so the follower keeps pace with the
        // level.
        OffsetPosition.x -= Time.deltaTime * LevelViewer.Self.Speed;
        mElapsedTime += Time.deltaTime;

        float t = mElapsedTime / 0.5f;
        // Each path segment lasts 0.5 s; the index wraps to 0, so the path needs at least two
        // points.
        if (t >= 1f) {
            mElapsedTime = 0f;
            mLastPathIndex = mPathIndex;
            ++mPathIndex;
            if (mPathIndex >= mPath.Length) {
                mPathIndex = 0;
            }
            t = 0f;
        }

        Vector3 p = Vector3.Lerp(mPath[mLastPathIndex], mPath[mPathIndex], t);

        TatgetTransform.position = OffsetPosition + p;
    }

    public delegate void EventDelegate();
}
