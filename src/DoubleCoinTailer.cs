/*
 * Gives the follower a coin-shower skill. A hit that is not a drop and comes outside the jelly
 * ball sends it on a short curved hop to a point above and behind the player. From there it drops
 * pairs of items every half second until the table row's skill time runs out. While the skill
 * runs, the base per-frame logic is skipped, including the return move that the base Hit started.
 * Afterwards the return curve is rebuilt from where the follower stands.
 */
using UnityEngine;

public class DoubleCoinTailer : Tailer {
    private enum State { NONE, USE_SKILL }
    private State mState;
    private TargetMoveControler mSkillMoveControler;
    private SysTable.TAILER mData;
    private float mShotElapsedTime = 0f;

    private Timer mElapsedTime = new Timer();

    protected override void Awake() {
        base.Awake();
        mSkillMoveControler = new TargetMoveControler();
    }
    protected override void Start() {
        base.Start();
        mData = SysTable.Get<SysTable.TAILER>(SID);
    }
    public override void FeverIn() {
        base.FeverIn();
        mState = State.NONE;
        mSkillMoveControler.Stop();
    }
    protected override void OnUpdate() {
        // A drop, or any frame outside the skill, goes to the else branch, which also cancels a
        // running skill.
        if (!IsDrop && mState == State.USE_SKILL) {
            if (mSkillMoveControler.IsIng) {
                mSkillMoveControler.Process();
            }
            else {
                Vector3 position = Transform.position;

                mElapsedTime.Update();
                mShotElapsedTime += mElapsedTime.DeltaTime;
                // Frame times add up here. For example, three frames of 0.2 s reach 0.6 and fire
                // one burst, then the counter restarts at 0 and the extra 0.1 is lost.
                if (mShotElapsedTime >= 0.5f) {
                    mShotElapsedTime = 0f;
                    CCSound.Play("tail_double");
                    SysTable.ITEM sysItem = SysTable.Get<SysTable.ITEM>(25);
                    // Each burst spawns two items from the same row, both at the follower's
                    // current position.
                    for (int i = 0; i < 2; ++i) {
                        GameObject itemObject = CCSys.Spawn(sysItem.PrefabName, position);
                        itemObject.transform.position = position;
                        DropItem item = itemObject.GetComponent<DropItem>();

                        item.mDirection = 1f;
                        item.Drop(false);
                    }
                }

                if (mElapsedTime.ElapsedTime >= mData.SkillValue) {
                    PlayAnimation("RUN");
                    mState = State.NONE;
                    // The return move's Process was not called during the skill, so its elapsed
                    // time has not moved; only its start point changes here.
                    mReturnMoveControler.OriginalPosition = position;
                    mReturnMoveControler.UpdatePoints();
                }
            }
        }
        else {
            mState = State.NONE;
            base.OnUpdate();
        }
    }

    public override void Hit(Vector3 offset) {
        base.Hit(offset);
        if (!IsDrop && !Character.Self.mJellyBallControler.IsIng) {
            mState = State.USE_SKILL;
            mElapsedTime.Reset();
            mSkillMoveControler.Begin(Transform, Character.Self.Transform.position + new Vector3(-30f, 120f, 0f), 0.2f, SkillMoveEnd);
            if (!Added) {
                Character.Self.SkillTailer = this;
            }
        }
    }
    private void SkillMoveEnd(object param) {
        PlayAnimation("SKILL-Execution",true);
    }

    public override void HitGoal(Vector3 position) {
        base.HitGoal(position);
        PlayAnimation("RUN");
        mState = State.NONE;
        mSkillMoveControler.Stop();
    }
}
