/*
 * Bounces a target transform along the ground after a drop, halving its jump power at each
 * landing, and calls the end delegate once when the bouncing stops. Begin arms it with a random
 * power, horizontal speed share and direction; Process must then be called each frame and does
 * nothing once ended.
 */
using UnityEngine;

public class DropControler
{
    public delegate void EventDelegate();

    private Transform TargetTransform;
    public enum State
    {
        ING = 0,
        END = 1,
    }
    public State mState = State.END;

    private float mElapsedTime;
    private float mTimeScale = 17f;
    private float mJumpPowor = 5.3f;
    private float mMovingScale = 1f;
    private float mDirection = 1f;
    private float mGroundY;
    
    private EventDelegate mEndDelegate;

    public bool IsIng
    {
        get { return (mState != State.END); }
    }

    public DropControler()
    {
    }

    public void Begin(Transform targetTransform, EventDelegate endDelegate)
    {
        mState = State.ING;
        TargetTransform = targetTransform;
        mElapsedTime = 0f;
        mJumpPowor = UnityEngine.Random.Range(10f, 13f);
        mMovingScale = UnityEngine.Random.Range(0.2f, 0.5f);
        // Any value above zero means right; zero or below means left.
        mDirection = UnityEngine.Random.Range(-1f, 1f);

        if (mDirection > 0)
        {
            mDirection = 1f;
        }
        else
        {
            mDirection = -1f;
        }

        mEndDelegate = endDelegate;
    }

    public void Process()
    {
        if (mState == State.ING)
        {
            Vector3 position = TargetTransform.position;

            int iBarrierType;
            GameObject groundHitObject;
            mGroundY = GroundManager.Self.GetGroundPosition(position, 10f, out iBarrierType, out groundHitObject);

            position.x += Time.deltaTime * LevelViewer.Self.Speed * mMovingScale * mDirection;

            float amount = 0f;

            mElapsedTime += Time.deltaTime * mTimeScale;

            // The vertical step is applied per frame and shrinks as time, counted 17 times faster
            // than real time, grows, turning the rise into a fall.
            amount = mJumpPowor - 0.98f * mElapsedTime;

            position.y += amount;

            if (mGroundY >= position.y)
            {
                position.y = mGroundY;
                // Every starting power from 10 to 13 ends on the fourth landing: 12 becomes 6, 3,
                // 1.5 and then 0.75, which is not above 1.
                mJumpPowor -= (mJumpPowor / 2);

                if (mJumpPowor > 1f)
                {
                    mElapsedTime = 0f;
                }
                else
                {
                    TargetTransform.position = position;
                    mState = State.END;
                    if (mEndDelegate != null)
                    {
                        mEndDelegate();
                    }
                    return;
                }
            }

            TargetTransform.position = position;
        }
        else
        {
            return;
        }
    }
}
