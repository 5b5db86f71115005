/*
 * Drives Time.timeScale from several overlapping speed modes. Process runs each frame and takes
 * the first mode that applies, in this order: fever, jet bubble, damage slowdown, easing toward a
 * new level speed, then steady or pushed speed. It then scales the result by PublicAddSpeedRate
 * and doubles it during rush. LevelChangedCallback sets a new target that Process eases toward
 * over 1 s. Push sets a forced speed, while Pop and the End methods restore mSpeed at once.
 */
using UnityEngine;

public class SpeedControler 
{
    private Character mCharacter;

    /// <summary>
    /// Start and end of the current speed easing; they are equal when no easing is pending.
    /// </summary>
    private float mOldSpeed;
    private float mNewSpeed;

    /// <summary>
    /// 현재 스피드
    /// </summary>
    private float mSpeed;

    /// <summary>
    /// 멈칫멈칫 스피드
    /// </summary>
    private float mDamageSpeed;

    /// <summary>
    /// 강제로 스피드설정
    /// </summary>
    private float mPushSpeed;

    /// <summary>
    /// 레벨업시 일정속도 증가를 위해 20121026
    /// </summary>
    public float PublicAddSpeedRate = 0f;

    /// <summary>
    /// 피버중
    /// </summary>
    private bool mIsFever;

    private bool mIsRush;

    /// <summary>
    /// 젤리볼 스피드 조절
    /// </summary>
    private bool mIsJetBubble;

    /// <summary>
    /// 데미지 받아서 느려짐
    /// </summary>
    private bool mIsDamageSpeed;

    private float mFeverSpeed = 3f;

    private Timer mElapsedTime = new Timer();

    private Timer mDamageElapsedTime = new Timer();

    public SpeedControler(Character character)
    {
        mCharacter = character;
        // mOldSpeed starts at 0, so the first Process calls take the easing branch toward 1.
        mNewSpeed = 1f;
    }

    public void StartJetBubble()
    {
        mIsJetBubble = true;
    }

    public void EndJetBubble()
    {
        mIsJetBubble = false;
        Time.timeScale = mSpeed;
    }

    public void StartRush()
    {
        mIsRush = true;
        CCSound.Play("i_rush");
    }

    public void EndRush()
    {
        mIsRush = false;
        Time.timeScale = mSpeed;
        CCSound.Stop("i_rush", 0f, 0f);
    }

    public void StartFever()
    {
        mIsFever = true;
        // Example: an AddFeverSpeed of 0.5 gives 3 + 1.5 = 4.5.
        mFeverSpeed = 3f + (3f * mCharacter.Status.AddFeverSpeed);
    }

    public void EndFever()
    {
        mIsFever = false;
    }

    public void Push(float speed)
    {
        mPushSpeed = speed;

        // Applied at once; once no easing is pending, Process keeps reapplying it until Pop.
        Time.timeScale = mPushSpeed;
    }

    public void Pop()
    {
        mPushSpeed = 0f;
        Time.timeScale = mSpeed;
    }

    public void SetDamage()
    {
        mDamageElapsedTime.Reset();
        mIsDamageSpeed = true;
    }

    public void Process()
    {
        /// 피버상태면 skip
        if(mIsFever)
            Time.timeScale = mFeverSpeed;
        else if (mIsJetBubble)
            Time.timeScale = 5f;
        else if (mIsDamageSpeed)
        {
            mDamageElapsedTime.Update();
            // Example: after 0.15 s, time is 0.5 and the scale is mSpeed - 0.15. The dip starts
            // 0.3 below mSpeed and recovers over 0.3 s.
            float time = mDamageElapsedTime.ElapsedTime / 0.3f;
            if (time >= 1f)
                mIsDamageSpeed = false;
            Time.timeScale = mSpeed - (0.3f - (time * 0.3f));
        }
        else if (mOldSpeed != mNewSpeed)
        {
            if (mPushSpeed != 0f)
            {
                // While a push is active, easing jumps straight to the target and leaves the
                // pushed time scale untouched.
                mOldSpeed = mNewSpeed;
                mSpeed = mNewSpeed;
            }
            else
            {
                mElapsedTime.Update();

                float time = mElapsedTime.ElapsedTime / 1f;
                // Lerp clamps time to 0..1, so the speed never overshoots mNewSpeed.
                mSpeed = Mathf.Lerp(mOldSpeed, mNewSpeed, time);

                if (time >= 1f)
                    mOldSpeed = mNewSpeed;

                Time.timeScale = mSpeed;
            }
        }
        else
        {
            // A push holds until Pop.
            Time.timeScale = mPushSpeed != 0f ? mPushSpeed : mSpeed;
        }

        // Example: a scale of 2 with a rate of 0.1 becomes 2.2, and 4.4 during rush.
        Time.timeScale += Time.timeScale * PublicAddSpeedRate;
        
        // 돌진중~~~
        if (mIsRush)
        {
            Time.timeScale *= 2;
        }
    }

    public void LevelChangedCallback(CCRtLevel oldLevel, CCRtLevel newLevel)
    {
        // Restarts the 1 s easing from the current mOldSpeed.
        mElapsedTime.Reset();

        mNewSpeed = newLevel.timeScale;
        if (Account.Instance.SelectPartner.Skill.ID == 2)
        {
			// Example: a level scale of 1.2 with a skill value of 0.1 becomes 1.32 before AddSpeed
			// scales it further.
			mNewSpeed += mNewSpeed * Account.Instance.SelectPartner.Skill.GetValue(Account.Instance.SelectPartner.SkillLevel);
        }
        mNewSpeed += mNewSpeed * mCharacter.Status.AddSpeed;
    }
}
