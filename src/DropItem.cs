/*
 * Moves a dropped item along a bouncing arc each frame while enabled, scrolling it sideways and
 * letting it settle on the ground or on a fixed floor height. Drop must run before the first
 * Update, since it caches the transform and start position. It also tells the Item that the drop
 * began; the final landing tells it the drop ended and hands the object to
 * LevelViewer.MakeManaged.
 */
using UnityEngine;

public class DropItem : MonoBehaviour
{
    public Timer mElapsedTime = new Timer();
    private float mTimeScale = 17f;
    public float mJumpPowor = 5.3f;
    public float mMovingScale = 1f;
    public float mDirection = -1f;

    public float mGroundY;
    private Transform mTransform;
    private Vector3 mPosition;

    public float mLimitY = -1000f;
    public float mLimitX = 1000f;
    public bool mUseBounce = true;
    public bool mUseGround = true;
    private Item mItem;

    private float mTargetMovingScale;
    private bool mIsAccel;
    private bool mDisableItem;
    
    private void Awake()
    {
        mItem = GetComponent<Item>();
    }

    private void Update()
    {
        mElapsedTime.Update();

        if (mIsAccel)
        {
            // With accel the speed starts at twice its target and loses the target amount per
            // second, so it reaches the target after about one second.
            mMovingScale -= Time.deltaTime * mTargetMovingScale;

            if (mTargetMovingScale > mMovingScale)
            {
                mMovingScale = mTargetMovingScale;
                mIsAccel = false;
            }
        }

        mPosition.x += mElapsedTime.DeltaTime * 320f * mMovingScale * mDirection;

        if (mLimitX < mPosition.x)
        {
            mPosition.x = mLimitX;
        }

        CheckGround();
        IngDrop();

        mTransform.position = mPosition;
    }

    public void Drop(bool accel = false)
    {
        mIsAccel = accel;

        mTransform = transform;
        mPosition = mTransform.position;
        mPosition.z += UnityEngine.Random.Range(0f, 1f);

        mJumpPowor = UnityEngine.Random.Range(4f, 7f);
        mMovingScale = UnityEngine.Random.Range(0.5f, 2f);
        mTargetMovingScale = mMovingScale;

        if (mIsAccel)
        {
            mMovingScale *= 2f;
        }

        mItem.Drop(true);

        mElapsedTime.Reset();
        enabled = true;
    }

    public void DisableItem()
    {
        mDisableItem = true;
        mItem.enabled = false;
    }

    private void CheckGround()
    {
        if (mUseGround)
        {
            int iBarrierType;
            GameObject groundHitObject;
            mGroundY = GroundManager.Self.GetGroundPosition(mPosition, 10f, out iBarrierType, out groundHitObject);
        }
        else
        {
            mGroundY = GroundManager.NoGround;
        }
    }

    private void IngDrop()
    {
        float amount = 0f;

        // The step is per frame, scaled by 2.5 below, and turns negative once 0.98 times 17 times
        // the elapsed time passes the jump power.
        amount = mJumpPowor - 0.98f * mElapsedTime.ElapsedTime * mTimeScale;

        // After DisableItem the Item stays disabled until the arc begins to descend.
        if (mDisableItem && amount < 0f)
        {
            mDisableItem = false;
            mItem.enabled = true;
        }

        mPosition.y += amount * 2.5f;

        bool canBounce = true;

        // A limit above the ground becomes the floor, and landing on it ends the drop without a
        // bounce.
        if (mLimitY > mGroundY)
        {
            mGroundY = mLimitY;
            canBounce = false;
        }

        // Only a descending item lands, so one rising through the ground line is not snapped back.
        if (amount < 0f && (mGroundY >= mPosition.y))
        {
            mPosition.y = mGroundY;
            mJumpPowor -= (mJumpPowor / 2);

            if ((mJumpPowor > 1f) && mUseBounce && canBounce)
            {
                mElapsedTime.Reset();
            }
            else
            {
                mItem.Drop(false);
                LevelViewer.Self.MakeManaged(gameObject);
                enabled = false;
            }
        }
    }
}
