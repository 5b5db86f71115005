/*
 * Drives a character's underwater dive as alternating up and down strokes, with a trickle particle
 * effect that follows the head. Begin starts from the current height with an upward stroke, Up and
 * Down switch direction, Process moves and tilts the character each frame, and End stops the
 * effect. The effect object is created once per controller.
 */
using UnityEngine;

public class DiveControler
{
    public enum STATE
    {
        UP = 0,
        DOWN = 1,
    }

    private Character mCharacter;
    public STATE mState;
    private float mElapsedTime;
    private float mTimeScale = 17f;
    private float mJumpPowor = 10.5f;
    private float mAngle;
    private float mBeginPos;
    private Spine.Bone mHeadBone;
    private ParticleSystem mFX;

    public DiveControler(Character character)
    {
        mCharacter = character;

        mFX = ((GameObject)GameObject.Instantiate(Resources.Load("FXs/Trickle"))).GetComponent<ParticleSystem>();
        mFX.enableEmission = false;
    }

    public void Begin()
    {
        mBeginPos = mCharacter.Transform.position.y;

        // The head bone is looked up under three spellings and kept once found; without it the
        // effect sits at the character's position.
        if (mHeadBone == null)
        {
            mHeadBone = mCharacter.FindBone("head");
        }
		
        if (mHeadBone == null)
        {
            mHeadBone = mCharacter.FindBone("HEAD");
        }
		
        if (mHeadBone == null)
        {
            mHeadBone = mCharacter.FindBone("Head");
        }

        mFX.enableEmission = true;
        mFX.Play(true);
        // Up starts a stroke only from DOWN, and UP is both the first state and the one a dive
        // ends in.
        mState = STATE.DOWN;
        Up();
    }

    public void End()
    {
        mFX.enableEmission = false;
        mFX.Stop(true);
    }

    public void Up()
    {
        // Repeated calls in the same direction do nothing, so a stroke's timer and start height
        // are reset only when the direction changes.
        if (mState != STATE.UP)
        {
            mState = STATE.UP;
            mElapsedTime = 0f;
            mBeginPos = mCharacter.Transform.position.y;
            mCharacter.DiveUp();
        }
    }

    public void Down()
    {
        if (mState != STATE.DOWN)
        {
            mState = STATE.DOWN;
            mElapsedTime = 0f;
            mBeginPos = mCharacter.Transform.position.y;
            mCharacter.DiveDown();
        }
    }

    public void Process()
    {
		mCharacter.SetDiveColliderBounds();
        
        bool bUp = (mState == STATE.UP);
        Vector3 position = mCharacter.Transform.position;

        mElapsedTime += Time.deltaTime;

        float amount = 0f;
        if (bUp)
        {
            amount = Helper.HigherPowersInv(mElapsedTime, 3f, 0f, 284f);
            // Both strokes follow the same curve from the stroke's start height, rising no higher
            // than the water surface or sinking no lower than 64.
            position.y = Mathf.Min(mBeginPos + amount, GroundManager.WaterY);
        }
        else
        {
            amount = Helper.HigherPowersInv(mElapsedTime, 3f, 0f, 284f);
            position.y = Mathf.Max(mBeginPos - amount, 64f);
        }

        // The tilt changes per frame, not per second: at time scale 1 the step is 4, so sinking
        // subtracts 1.2 when already nose-down and 2.8 otherwise, and rising adds 1.6 when already
        // nose-up and 2.8 otherwise, kept within -30 to 10 degrees.
        float a = 20f * Time.timeScale * 0.2f;

		if (!bUp)
		{
            a = mAngle < 0f ? -a * 0.3f : -a * 0.7f;
        }
		else
		{
            a *= mAngle > 0f ? 0.4f : 0.7f;
        }
		
        mAngle += a;
        mAngle = Mathf.Clamp(mAngle, -30f, 10f);
        
        mCharacter.Transform.position = position;
        mCharacter.Transform.localRotation = Quaternion.Euler(0f, 0f, mAngle);

        if (mHeadBone != null)
        {
            position.x += mHeadBone.WorldX - 10f;
            position.y += mHeadBone.WorldY + 10f;
            position.z -= 1;
        }
        
        mFX.transform.position = position;
    }
}
