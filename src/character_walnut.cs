/*
 * A character add-on that fires a fan of bouncing bullets on a timer. When the wait passes, Update
 * plays a skill animation suited to the current control, and the shot is fired by an event raised
 * by that animation, or at once while jumping. ShotEvent spawns a muzzle effect and the bullets
 * and restarts the wait.
 */
using UnityEngine;

public class character_walnut : CharacterImm
{
    private Timer mSkillTimer = new Timer();
    private Timer mSkillResetTimer = new Timer();
    
    private Spine.Bone mShotPoint;
    private float mShotLimitTime = 100f;
    private int mShotCount;
    private bool mUseSkill;

	public override void Awake()
	{
		base.Awake();

        CCSys.ReservePool("fx/fx_character_walnut_gun_fire", 2, true);
        CCSys.ReservePool("skill_item_bullet", 60, true);

        mShotLimitTime = mCharacter.Data.Skill.GetValue(mCharacter.Data.SkillLevel);
        // Bullet count rises half a bullet per level, rounded down: level 5 gives 12.
        mShotCount = Mathf.FloorToInt(10 + mCharacter.Data.SkillLevel * 0.5f);

        mCharacter.mWingOffset = new Vector3(-5f, 40f, -1f);
        mSkillTimer.Reset();
	}

    public override void StartGame()
    {
        base.StartGame();

        // Every event raised by the first model's animation state fires a shot, whatever its name.
        mCharacter.mModels[0].mAnimation.state.Event += ShotEvent;
        mShotPoint = mCharacter.FindBone("Gun");
    }

    /// <summary>
    /// Each bullet gets a higher jump power, so the volley fans out into a spread. They are set
    /// after Reset, whose drop picks a random jump power and speed; the speed eases to the drop's.
    /// </summary>
    public void Shot(Vector3 pos, float jumpPower)
	{
        SkillBullet bullet = CCSys.Spawn<SkillBullet>("skill_item_bullet", pos);
        bullet.transform.position = pos;
        bullet.Reset();
        bullet.mDropItem.mDirection = 1f;
        // Where the ground lies below 95, this height is the floor and the bullet stops on its
        // first landing there.
        bullet.mDropItem.mLimitY = 95f;
        bullet.mDropItem.mUseBounce = true;
        bullet.mDropItem.mJumpPowor = jumpPower;
        bullet.mDropItem.mMovingScale = UnityEngine.Random.RandomRange(1.1f, 1.2f);
	}

    public void ShotEvent()
    {
        mUseSkill = false;
        mSkillTimer.Reset();
        CCSound.Play("walnut_shot");

        Vector3 position = mCharacter.Transform.position;
        position.x += mShotPoint.WorldX;
        position.y += mShotPoint.WorldY;

        GameObject fxWalnutGunFire = CCSys.Spawn("fx/fx_character_walnut_gun_fire", position);
        Helper.SetAnimation(fxWalnutGunFire, "animation");
        mCharacter.StartCoroutine(Helper.AutoUnspawnObject(fxWalnutGunFire, 1f));

        for (int i = 0; i < mShotCount; ++i)
        {
            // Bullets leave from the character's position, not the gun bone, with powers 0.5, 1.5,
            // 2.5 and so on, one higher per bullet.
            Shot(mCharacter.Transform.position, 0.5f + i);
        }
    }

    public void ShotEvent(object sender, Spine.EventTriggeredArgs e)
    {
        ShotEvent();
    }

    public override void Update()
	{
		base.Update();

        // Fever and death cancel a pending skill and pause the wait.
        if ((mCharacter.Control == Character.CONTROL.FEVER) || (mCharacter.Control == Character.CONTROL.DEAD))
        {
            mUseSkill = false;
            return;
        }

        mSkillTimer.Update();

        if (mUseSkill)
        {
            mSkillResetTimer.Update();

            // Without a shot within one second the flag drops; since only ShotEvent resets the
            // skill timer, the skill then triggers again.
            if (mSkillResetTimer.ElapsedTime > 1f)
            {
                mUseSkill = false;
            }
        }

        if (mSkillTimer.ElapsedTime > mShotLimitTime && !mUseSkill)
        {
            mUseSkill = true;
            mSkillResetTimer.Reset();

            if (mCharacter.Control == Character.CONTROL.RUN)
            {
                mCharacter.PlayAnimation("RUN-SKILL", false);
                mCharacter.PlayQueuedAnimation(CharacterModel.TYPE.RUN);
            }
            else if ((mCharacter.Control == Character.CONTROL.SWIM) || (mCharacter.Control == Character.CONTROL.DIVE))
            {
                mCharacter.PlayAnimation("SWIM-SKILL", false);
                mCharacter.PlayQueuedAnimation(CharacterModel.TYPE.SWIM);
            }
            else if (mCharacter.Control == Character.CONTROL.WING)
            {
                mCharacter.PlayAnimation("FEVER-SKILL", false);
                mCharacter.PlayQueuedAnimation(CharacterModel.TYPE.FEVER);
            }
            else if (mCharacter.Control == Character.CONTROL.WIRE)
            {
                mCharacter.PlayAnimation("RAIL-SKILL", false);
                mCharacter.PlayQueuedAnimation(CharacterModel.TYPE.WIRE_MOVEMENT);
            }
            else if (mCharacter.Control == Character.CONTROL.JUMP)
            {
                ShotEvent();
            }
            else
            {
                // In any other control the skill is dropped without resetting the timer, so it
                // retries on the next frame that allows it.
                mUseSkill = false;
                return;
            }
        }
	}

    public override void FeverEntered()
    {
        base.FeverEntered();

        mUseSkill = false;
        // Entering or leaving fever restarts the wait for the next shot.
        mSkillTimer.Reset();
    }

    public override void FerverExited()
    {
        base.FerverExited();

        mUseSkill = false;
        mSkillTimer.Reset();
    }
}
