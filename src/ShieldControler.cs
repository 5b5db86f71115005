/*
 * Shows a timed shield effect around a character. Begin spawns the effect on first use and reuses
 * it afterwards, then starts or restarts the countdown and the alpha blink. Process is meant to
 * run each frame: it keeps the shield on the character's center and ends it through Hit when time
 * runs out. Hit plays Impact and sets END, which IsIng reports.
 */
using UnityEngine;

public class ShieldControler
{
    private Character mCharacter;
    private Animatable mShield;
    public State mState = State.END;
    private Timer mElapsedTime = new Timer();

    /// <summary>
    /// Shield duration. When it is zero or less, Process never times out, and the shield lasts
    /// until Hit is called.
    /// </summary>
    private float mTime = 17f;

    private Blinker mBlinker = new Blinker();

    public enum State
    {
        ING,
        END,
    }

    public bool IsIng
    {
        get { return mState != State.END; }
    }

    public ShieldControler(Character character)
    {
        mCharacter = character;
    }

    public void Begin(float time)
    {
        if (mShield == null)
        {
            mShield = CCSys.Spawn<Animatable>("fx/circle-shild");
            mShield.transform.position = mCharacter.Center + new Vector3(0, 0, -1);
            // Scaled by the character's Protect_Size.
            mShield.transform.localScale = Vector3.one * mCharacter.Data.Data.Protect_Size;
        }

        if (mState != State.ING)
        {
            // A fresh activation plays Generation and then loops Run, with the start sound.
            mState = State.ING;
            mShield.PlayAnimation("Generation", false);
            mShield.PlayQueuedAnimation("Run", true);
            CCSound.Play("i_guard_st");

            mTime = time;
            mElapsedTime.Reset();

            mBlinker.BeginAlpha(mShield, mTime, 0.1f, 1f, null);
        }
        else
        {
            mShield.PlayAnimation("Run", true);

            // The timer is restarted only when the current duration is positive, so a shield
            // without a time limit stays unlimited.
            if (mTime > 0.0f)
            {
                mTime = time;
                mElapsedTime.Reset();

                mBlinker.BeginAlpha(mShield, mTime, 0.1f, 1f, null);
            }
        }
    }

    public void Process()
    {
        if (mState == State.ING)
        {
            if (mTime > 0.0f)
            {
                mBlinker.Process();

                mElapsedTime.Update();

                if (mTime <= mElapsedTime.ElapsedTime)
                {
                    Hit();
                }
                else
                {
                    mShield.transform.position = mCharacter.Center + new Vector3(0, 0, -1);
                }
            }
            else
            {
                mShield.transform.position = mCharacter.Center + new Vector3(0, 0, -1);
            }
        }
    }

    public void Hit()
    {
        // Hit may run before any Begin; the effect is guarded, but the state still becomes END.
        if (mShield != null)
        {
            mShield.PlayAnimation("Impact", false);
            CCSound.Play("i_guard_end");
        }
        mState = State.END;
    }
}
