/*
 * A timed shield shown as a particle system, instantiated from resources once in the constructor
 * and kept stopped until Begin. Each call to Begin restarts the timer and playback. Process keeps
 * the effect on the character's center until time runs out. Hit then stops the particles and calls
 * ClearMonster with the multiplier given to Begin.
 */
using UnityEngine;

public class SuperShieldControler
{
    private Character mCharacter;
    private ParticleSystem mShield;
    public State mState = State.END;
    private Timer mElapsedTime = new Timer();

    private float mTime = 17f;
    /// <summary>
    /// Score multiplier from Begin, passed to ClearMonster when the shield ends.
    /// </summary>
    private int mScoreMul = 1;

    public enum State
    {
        ING,
        END,
    }

    public bool IsIng
    {
        get { return mState != State.END; }
    }

    public SuperShieldControler(Character character)
    {
        mCharacter = character;
        mShield = (UnityEngine.Object.Instantiate(Resources.Load("FXs/circle_shilds_02")) as GameObject).particleSystem;
        mShield.Stop();
    }

    public void Begin(float time, int scoreMul = 1)
    {
        mState = State.ING;

        mTime = time;
        mElapsedTime.Reset();
        mShield.Play();

        mScoreMul = scoreMul;

        CCSound.Play("i_guard_st");
    }

    public void Process()
    {
        if (mState == State.ING)
        {
            mElapsedTime.Update();

            if (mTime <= mElapsedTime.ElapsedTime)
            {
                Hit();
            }
            else
            {
                // The effect is moved only while the shield is active; once stopped, it stays
                // where it ended.
                mShield.transform.position = mCharacter.Center + new Vector3(0, 0, -1.5f);
            }
        }
    }

    private void Hit()
    {
        mShield.Stop();
        CCSound.Play("i_guard_end");
        mState = State.END;
        mCharacter.ClearMonster(mScoreMul);
    }
}
