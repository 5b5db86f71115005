/*
 * A character add-on whose timed skill lifts the runner into a flight where holding the pointer
 * climbs and releasing it sinks, hurdles are broken instead of hurting, and the collider is
 * enlarged. The skill timer counts the wait between skills, is reset when the skill starts so it
 * can measure the skill's length, and is reset again at the end. The flight ends by restoring the
 * last control and diving when in water, or by rising to height 350 and handing over to FlySkill.
 * Resurrection grants a limited number of revivals scaled by skill level.
 */
using UnityEngine;

public class character_valkyrie : CharacterImm
{
    public enum SKILL_STATE
    {
        DOCKING = 0,
        UP = 1,
        DOWN = 2,
        EXIT = 3,
        END = 4,
    }

    private float mSkillTime;
    private float mSkillElapsedTime;
    private Timer mSkileTimer = new Timer();
    private float mMovingElapsedTime;
    private SKILL_STATE mSkillState = SKILL_STATE.EXIT;
    private int mResurrectionCount;
    private float mResurrectionCandyPower;

    private bool mUseSkill;
    private ParticleSystem mSkillFx;

    private TargetMoveControler mSkillMoveControler;

    // The runner's own capsule, put back by ClearSkill.
    private Vector3 mColliderCenter;
    private float mColliderRadius;
    private float mColliderHeight;

    public override void Awake()
    {
        base.Awake();

        mSkillTime = mCharacter.Data.Skill.GetValue(mCharacter.Data.SkillLevel);
        // Skill length grows half a second per level, so level 3 gives 6 seconds; revivals are one
        // for levels 1 to 5 and two for 6 to 10, each restoring (3 × level + 17)% of the maximum
        // candy time, 20% at level 1.
        mSkillElapsedTime = 4.5f + (mCharacter.Data.SkillLevel * 0.5f);
        mResurrectionCount = (int)Mathf.Ceil(mCharacter.Data.SkillLevel * 0.2f);
        mResurrectionCandyPower = mCharacter.Status.MaxCandyTime * ((mCharacter.Data.SkillLevel * 3 + 17) * 0.01f);

        CCSys.ReservePool("fx/valkyrie_skill", 1, true);
        mSkillFx = CCSys.Spawn("fx/valkyrie_skill").particleSystem;
        mSkillFx.Stop();
        mSkillFx.transform.parent = mCharacter.Transform;
        mSkillFx.transform.localPosition = new Vector3(122f, 54f, -5f);
        mSkillFx.transform.localRotation = new Quaternion(0.7071068f, -0.0000000098351980f, -0.7071068f, 0.00000005198205f);

        mSkillMoveControler = new TargetMoveControler();
        mColliderCenter = mCharacter.Collider.center;
        mColliderRadius = mCharacter.Collider.radius;
        mColliderHeight = mCharacter.Collider.height;
    }

    public override void Start()
    {
        base.Start();

        mSkileTimer.Reset();
    }

    private void FlySkill(object param)
    {
        mSkillState = SKILL_STATE.EXIT;

        // Leaves the flight into wing control if that was the last control, otherwise into a jump,
        // then restores the collider, calls ClearMonster(1) and grants two seconds of
        // invincibility.
        if (mCharacter.LastControl == Character.CONTROL.WING)
        {
            mCharacter.SetWing();
        }
        else
        {
            mCharacter.mJumpControler.BeginJump();
        }

        mSkileTimer.Reset();
        ClearSkill();
        mCharacter.ClearMonster(1);
        mCharacter.SetInvincible(2f, Color.white, 0.2f);
    }

    public override void Update()
    {
        base.Update();

        // In these controls the method returns before the timer update, so the wait for the skill
        // pauses rather than running on.
        if ((mCharacter.Control == Character.CONTROL.FEVER) ||
            (mCharacter.Control == Character.CONTROL.DEAD) ||
            (mCharacter.Control == Character.CONTROL.JELLYBALL) ||
            (mCharacter.Control == Character.CONTROL.JET))
        {
            return;
        }

        mSkileTimer.Update();

        if ((mSkileTimer.ElapsedTime > mSkillTime) && !mUseSkill)
        {
            mSkileTimer.Reset();
            mUseSkill = true;

            mCharacter.PlayAnimation("SKILL", false);
            mCharacter.ChangeControl(Character.CONTROL.SKILL);
            mSkillState = SKILL_STATE.DOCKING;

            // A larger capsule collider while flying, so hurdles are hit and broken over a wider
            // area, until ClearSkill.
            mCharacter.Collider.direction = 1;
            mCharacter.Collider.center = new Vector3(-7f, 55f, 0f);
            mCharacter.Collider.radius = 117f;
            mCharacter.Collider.height = 105f;

            // Begins the docking rise toward a point 150 above the current position with 0.266 as
            // its time; Process is then called each frame while the skill is in use.
            mSkillMoveControler.Begin(mCharacter.Transform, mCharacter.Transform.position + new Vector3(0f, 150f, 0f), 0.266f);
        }

        if (mUseSkill)
        {
            mSkillMoveControler.Process();

            if (mSkillState != SKILL_STATE.END)
            {
                // Past the skill length the state becomes END, which keeps this branch from
                // running again while the exit move plays.
                if (mSkileTimer.ElapsedTime > mSkillElapsedTime)
                {
                    mSkillState = SKILL_STATE.END;
                    mSkillFx.Stop();

                    Vector3 position = mCharacter.Transform.position;

                    // In water the flight ends here, without the exit rise.
                    if (mCharacter.HitLayer == mCharacter.InWaterLayer)
                    {
                        mSkillState = SKILL_STATE.EXIT;
                        mSkileTimer.Reset();
                        ClearSkill();
                        mCharacter.ClearMonster(1);
                        mCharacter.SetInvincible(2f, Color.white, 0.2f);

                        mCharacter.ChangeControl(mCharacter.LastControl);
                        mCharacter.SetDive();
                    }
                    else
                    {
                        // FlySkill is passed to the exit move, and mUseSkill stays true until it
                        // clears the skill, so the move keeps being processed.
                        mSkillMoveControler.Begin(mCharacter.Transform, new Vector3(position.x, 350f, position.z), 0.5f, FlySkill);
                    }
                }
                else
                {
                    // Docking lasts until the one-shot SKILL animation ends; steering then starts
                    // in DOWN.
                    if ((mSkillState == SKILL_STATE.DOCKING) && !mCharacter.IsPlay("SKILL"))
                    {
                        mCharacter.PlayAnimation("SKILL-MOVEMENT", true);
                        mSkillState = SKILL_STATE.DOWN;

                        mSkillFx.Play();
                    }

                    if (mSkillState == SKILL_STATE.UP || mSkillState == SKILL_STATE.DOWN)
                    {
                        Moving();
                    }
                }
            }
        }
    }

    public override void FeverEntered()
    {
        base.FeverEntered();

        ClearSkill();
    }

    public override void FerverExited()
    {
        base.FerverExited();
    }

    public override void MouseUp()
    {
        if (mUseSkill)
        {
            // During the skill a release only switches climbing to sinking, and the input is never
            // passed on to the base.
            if (mSkillState == SKILL_STATE.UP)
            {
                mSkillState = SKILL_STATE.DOWN;
            }
            else
            {
                return;
            }
        }
        else
        {
            base.MouseUp();
        }
    }

    public override void MouseDown()
    {
        if (mUseSkill)
        {
            if (mSkillState == SKILL_STATE.DOWN)
            {
                mSkillState = SKILL_STATE.UP;
            }
            else
            {
                return;
            }
        }
        else
        {
            base.MouseDown();
        }
    }

    public override void MouseClick()
    {
        if (mUseSkill)
        {
        }
        else
        {
            base.MouseClick();
        }
    }

    public void Moving()
    {
        Vector3 position = mCharacter.Transform.position;
        float TOP = 480f;
        float BOTTOM = 96f;

        bool isUp = (mSkillState == SKILL_STATE.UP);

        // Vertical speed is 480 units per second, clamped between 96 and 480.
        float distance = Time.deltaTime * 480f;

        if (!isUp)
        {
            distance = -distance;
        }

        position.y += distance;

        if (position.y > TOP)
        {
            position.y = TOP;
        }
        else if (position.y < BOTTOM)
        {
            position.y = BOTTOM;
        }

        mCharacter.Transform.position = position;
    }

    public override void SetDamage(Hurdle other)
    {
        if (mUseSkill)
        {
            // During the skill the hurdle's Hit(false) is called in place of the base damage.
            other.Hit(false);
        }
        else
        {
            base.SetDamage(other);
        }
    }

    public override void BeginJetBubble(JetBubbleControler.TYPE type)
    {
        ClearSkill();

        base.BeginJetBubble(type);
    }

    public override void BeginDead()
    {
        base.BeginDead();

        ClearSkill();
    }

    public override bool Resurrection()
    {
        // Each call spends one revival; at zero it returns false without reviving.
        if (mResurrectionCount > 0)
        {
            mResurrectionCount--;
            mCharacter.Resurrection(mResurrectionCandyPower);
            return true;
        }

        return false;
    }

    private void ClearSkill()
    {
        // The saved capsule is put back only when the skill had enlarged it.
        if (mUseSkill)
        {
            mCharacter.Collider.direction = 1;
            mCharacter.Collider.center = mColliderCenter;
            mCharacter.Collider.radius = mColliderRadius;
            mCharacter.Collider.height = mColliderHeight;
        }
        mUseSkill = false;
        mSkillFx.Stop();
    }
}
