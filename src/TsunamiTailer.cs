/*
 * Gives the follower a wave skill. A hit that is not a drop and comes outside the jelly ball flies
 * it to a fixed point and starts the wave effect. It also makes the player invincible for 2 s. The
 * base per-frame logic, including the return move, is paused until the skill animation finishes.
 * Then the return curve is rebuilt from the current position.
 */
using UnityEngine;

public class TsunamiTailer : Tailer {
    private enum State { NONE, USE_SKILL }
    private State mState;
    private TargetMoveControler mSkillMoveControler;
    private GameObject mFX;
    private Blinker mFxBlinker;
    private SysTable.TAILER mData;

    private Timer mElapsedTime = new Timer();

    protected override void Awake() {
        base.Awake();
        mSkillMoveControler = new TargetMoveControler();
        mFxBlinker = new Blinker();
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
        if (mState == State.USE_SKILL) {
            if (mSkillMoveControler.IsIng) {
                mSkillMoveControler.Process();
            }
            else {
                // The wait is on the animation, not a timer; unlike the other skill followers, a
                // drop does not end this state early.
                if(!IsPlay()) {
                    mState = State.NONE;
                    PlayAnimation("RUN");
                    mReturnMoveControler.OriginalPosition = Transform.position;
                    mReturnMoveControler.UpdatePoints();
                }
            }
        }
        else {
            base.OnUpdate();
        }
    }

    public override void Hit(Vector3 offset) {
        base.Hit(offset);
        if (!IsDrop && !Character.Self.mJellyBallControler.IsIng) {
            mState = State.USE_SKILL;
            mElapsedTime.Reset();
            // The target is a fixed point, not relative to the player.
            mSkillMoveControler.Begin(Transform, new Vector3(300, 200, 0), 0.3f, SkillMoveEnd);
            FXManager.Instance.Play("fx/tsunami", Vector3.zero, true).DontMove = true;
            Character.Self.SetInvincible(2f, Color.white, 0f);
            if (!Added) {
                Character.Self.SkillTailer = this;
            }
        }
    }
    private void SkillMoveEnd(object param) {
        PlayAnimation("SKILL",false);
        CCSound.Play("tail_horuragi");
    }

    public override void HitGoal(Vector3 position) {
        base.HitGoal(position);

        PlayAnimation("RUN");
        mState = State.NONE;
        mSkillMoveControler.Stop();
    }
}
