/*
 * Runs the character's death as a per-frame state machine: SetDead picks a path, Process advances
 * it each frame, and each path ends in DEAD with a delayed Character.EndDead call. A normal death
 * either plays the GAMEOVER animation in place or drops the character off screen. A damage death
 * slides the character and its companion left, then ramps the level and background speed down to
 * zero. IsIng is true from SetDead until Reset.
 */
using UnityEngine;
using System.Collections;

public class DeadControler
{
    public enum STATE
    {
        FALL = 0,
        DEAD = 1,
        SCROLL = 2,
        GAMEOVER = 3,
        NONE = 4,
    }

    public enum TYPE
    {
        NORMAL = 0,
        DAMAGE = 1,
    }

    public STATE mState = STATE.NONE;
    private Character mCharacter;

    private float mElapsedTime;
    private float mTimeScale;
    private Vector3 mStartPosition;

    private bool mIsStopBackground;
    private TYPE mType;

    public bool IsStopBackground
    {
        get { return mIsStopBackground; }
    }

    public bool IsIng
    {
        get { return mState != STATE.NONE; }
    }

    public DeadControler(Character character)
    {
        mCharacter = character;
    }

    public void Reset()
    {
        mState = STATE.NONE;
    }

    public void SetDead(TYPE type)
    {
        mType = type;

        if (mType == TYPE.NORMAL)
        {
            bool isGameOver = false;

            // A normal death is a game over in place while running, or during the damage run while
            // standing at most 5 units below the ground height; otherwise the character falls.
            if (mCharacter.IsPlaying(CharacterModel.TYPE.RUN))
            {
                isGameOver = true;
            }
            else if (mCharacter.IsPlaying(CharacterModel.TYPE.RUN_DAMAGE))
            {
                if (mCharacter.GroundPosition <= mCharacter.Transform.position.y + 5f)
                {
                    isGameOver = true;
                }
            }
            
            if (isGameOver)
            {
                mState = STATE.GAMEOVER;
                mStartPosition = mCharacter.transform.position;
                mCharacter.PlayAnimation(CharacterModel.TYPE.GAMEOVER);
                mCharacter.BeginDead();
            }
            else
            {
                HUD.Self.FallDown();
                mElapsedTime = 0f;
                mTimeScale = 17f;
                mState = STATE.FALL;
                mCharacter.BeginDead();
                mCharacter.PlayAnimation(CharacterModel.TYPE.RUN_DAMAGE);
            }
        }
        else if (mType == TYPE.DAMAGE)
        {
            mState = STATE.SCROLL;
            mStartPosition = mCharacter.transform.position;
            CCSound.Play("hurdle_die");
        }
    }

    private IEnumerator CallEndDead()
    {
        yield return new WaitForSeconds(2f);

        mCharacter.EndDead();
    }

    public void GameOver()
    {
        // Process calls this every frame in GAMEOVER, so the state moves to DEAD, and the single
        // EndDead coroutine starts, only once the GAMEOVER animation has stopped playing.
        if (!mCharacter.IsPlaying(CharacterModel.TYPE.GAMEOVER))
        {
            mState = STATE.DEAD;
            mCharacter.StartCoroutine(CallEndDead());
        }
    }

    public void Fall()
    {
        Vector3 position = mCharacter.Transform.position;
        float amount = 0f;

        // The fall speeds up each frame: at 60 fps the time grows by about 0.28 per frame, so the
        // first step is about -0.72 units and the tenth about -7.2.
        mElapsedTime += Time.deltaTime * mTimeScale;
        amount = -mElapsedTime * 2.55f;
        position.y += amount;

        if (-200f >= position.y)
        {
            position.y = -200f;
            mState = STATE.DEAD;
            mCharacter.StartCoroutine(CallEndDead());
        }

        mCharacter.Transform.position = position;
    }

    public void Scroll()
    {
        // The companion is kept 80 units to the left of the character while both slide off at full
        // level speed.
        mStartPosition.x -= Time.deltaTime * LevelViewer.FullSpeed;
        mCharacter.transform.localPosition = mStartPosition;

        Vector3 start_p = mStartPosition;
        start_p.x -= 80f;
        mCharacter.mCandymon.transform.localPosition = start_p;

        if (mStartPosition.x < -100f)
        {
            mState = STATE.DEAD;
            mCharacter.StartCoroutine(StopBackgroundImpl());
        }
    }

    private IEnumerator StopBackgroundImpl()
    {
        float t = 0f;
        mIsStopBackground = true;

        while (true)
        {
            yield return null;
            t += Time.deltaTime;

            // Linear ramp over one second: at t = 0.5 the level runs at half FullSpeed and the
            // background at 0.5; IsStopBackground is true only during the ramp.
            LevelViewer.Self.Speed = LevelViewer.FullSpeed - t * LevelViewer.FullSpeed;
            CCBackgroundSet.speed = 1f - t;

            if (t >= 1f)
            {
                break;
            }
        }

        LevelViewer.Self.Speed = 0f;
        CCBackgroundSet.speed = 0f;
        mIsStopBackground = false;

        yield return new WaitForSeconds(1f);

        mCharacter.EndDead();
    }

    public void Process()
    {
        switch (mState)
        {
            case STATE.GAMEOVER: GameOver();    break;
            case STATE.FALL:     Fall();        break;
            case STATE.SCROLL:   Scroll();      break;
            default: break;
        }
    }
}
