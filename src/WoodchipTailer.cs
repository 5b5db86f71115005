/*
 * Gives the follower a woodchip skill with a large hit area while waiting in its bubble. A hit
 * shrinks the area, lays a row of woodchips ahead, and flies the follower above the player. It
 * then holds the skill animation for 4 s before the return curve is rebuilt. The woodchips it
 * spawns are kept in a list, so fever can hide them, restore them and remove them with it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//*************************************************************
// 우드칩 테일러
//*************************************************************
public class WoodchipTailer : Tailer {
    enum State { NONE, USE_SKILL, }
    private State mState;
    private TargetMoveControler mSkillMoveControler;
    private float mStartPosition;
    private float mStartViewPosition;
    private GameObject mFX;
    private List<Woodchip> mWoodchips = new List<Woodchip>();

    protected override void Awake() {
        base.Awake();
        mSkillMoveControler = new TargetMoveControler();
        mFX = this.transform.FindChild("FX_Candymon_Item").gameObject;
    }

    //*************************************************************
    // 스폰언스폰
    //*************************************************************
    public override void Spawn() {
        base.Spawn();
        // Set after base.Spawn, so this large box replaces the collider bounds while the follower
        // waits in its bubble.
        mCenterOffset = new Vector3(205.6016f, 500f, 0);
        mSize = new Vector3(237.16205f, 500f, 60f);
        mFX.SetActive(true);
    }

    protected override void OnUpdate() {
        // While the skill holds, neither the skill nor the base return move advances once the hop
        // ends; only the coroutine leaves this state.
        if (!IsDrop && mState == State.USE_SKILL) {
            if (mSkillMoveControler.IsIng) {
                mSkillMoveControler.Process();
            }
        }
        else {
            mState = State.NONE;
            base.OnUpdate();
        }
    }

    //*************************************************************
    // 우드칩 관리
    //*************************************************************
    public void RemoveWoodchip(Woodchip woodchip) {
        mWoodchips.Remove(woodchip);
        CCSys.Unspawn(woodchip.gameObject);
    }

    //*************************************************************
    // 이벤트
    //*************************************************************
    public override void FeverOut() {
        // A follower outside the chain is removed, but its woodchips are still restored below.
        if (!Added) {
            CCSys.Unspawn(gameObject);
        }
        else {
            base.FeverOut();
        }

        for (int i = 0; i < mWoodchips.Count; ++i) {
            mWoodchips[i].OutFever();
            mWoodchips[i].gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Does not call the base version: the follower is always hidden, never unspawned.
    /// </summary>
    public override void FeverIn() {
        Transform.position = new Vector3(0f, 500f, 0f);
        gameObject.SetActive(false);

        for (int i = 0; i < mWoodchips.Count; ++i) {
            mWoodchips[i].InFever();
            mWoodchips[i].gameObject.SetActive(false);
        }

        mSkillMoveControler.Stop();
        mState = State.NONE;
        Stop();
    }
    //*************************************************************
    // 처리
    //*************************************************************
    public void Make(float deley) {
        // Spawns only while the player has moved less than 1595 since the hit. Example: start x
        // 100 with no travel puts 11 chips at x 129 through 1629, 150 apart. With a delay of 0.3,
        // the last one waits 3 s.
        if (mStartViewPosition + 1595f > Character.Self.Distance) {
            float position = mStartPosition - (Character.Self.Distance - mStartViewPosition);
            for (int i = 0; i < 11; ++i) {
                Woodchip woodchip = CCSys.Spawn<Woodchip>("fx/tail_creeper-woodchip",
                            new Vector3(position + (float)(150 * i) + 29f, 100f, 3f));
                woodchip.SetDeleyTime(deley * i);
                woodchip.SetTailer(this);
                mWoodchips.Add(woodchip);
            }
        }
    }

    public override void Hit(Vector3 offset) {
        // Shrunk before base.Hit, so the bubble and later Center uses take the small box.
        mCenterOffset = new Vector3(0, 27, 0);
        mSize = new Vector3(63, 69, 10);
        mFX.SetActive(false);
        base.Hit(offset);

        if (!IsDrop) {
            mStartPosition = Transform.position.x;
            // Recorded just before Make, so the travel Make subtracts is zero on this call.
            mStartViewPosition = Character.Self.Distance;
            Make(0.3f);

            if (!Character.Self.mJellyBallControler.IsIng) {
                mState = State.USE_SKILL;
                mSkillMoveControler.Begin(Transform, new Vector3(Character.Self.Transform.position.x + 80f, 240f, 1f), 0.5f, SkillMoveEnd);
                if (!Added) {
                    Character.Self.SkillTailer = this;
                }
            }
        }
    }
    private void SkillMoveEnd(object param) {
        PlayAnimation("SKILL-START", false);
        PlayQueuedAnimation("SKILL-Execution", true);
        StartCoroutine(EndSkillRetrun());
    }

    private IEnumerator EndSkillRetrun() {
        // Fixed at 4 s; if a fever hides the object first, the coroutine stops, and FeverIn has
        // already reset the state.
        yield return new WaitForSeconds(4f);
        mState = State.NONE;
        PlayAnimation("RUN");
        mReturnMoveControler.OriginalPosition = Transform.position;
        mReturnMoveControler.UpdatePoints();
    }

    public override void HitGoal(Vector3 position) {
        // Stops the other movers before the goal move starts.
        Stop();
        base.HitGoal(position);
        mSkillMoveControler.Stop();
        mState = State.NONE;
    }
}
