/*
 * Runs a character's swim mode. SetDive resets the fall values, puts the character into swim
 * control and starts a dive. Process then runs Dive or Swim by state. Dive moves the character
 * along an arc each frame until y reaches GroundPosition, then switches to SWIM. Swim refreshes
 * the collider bounds every frame and calls mCharacter.Swim again if the control has left SWIM.
 */
using UnityEngine;

public class SwimControler 
{
    private Character mCharacter;

    public STATE mState;

    private float mElapsedTime;

    private float mJumpPowor;

    private float mTimeScale;

    private float mBeginJumpY;

    public enum STATE
    {
        SWIM,
        DIVE,
    }

    public SwimControler(Character character)
    {
        mCharacter = character;
    }

    public void SetDive()
    {
        mState = STATE.DIVE;

        mElapsedTime = 0f;
        mJumpPowor = 10.5f;
        mTimeScale = 17f;

        if (mCharacter.Control != Character.CONTROL.SWIM)
        {
            mCharacter.SetSwim();
        }
        mCharacter.SwimDown();
    }

    public void Dive()
    {
        //--------------------------------------
        Vector3 position = mCharacter.Transform.position;

        // 포물선 운동과 같이 점프거리를 정하고 시간에 따란 거리를 position.y에 설정
        float jumpValue = 0f;

        // Elapsed time runs 17 times faster than real time.
        mElapsedTime += Time.deltaTime * mTimeScale;
        // Example: at a scaled time of 2, jumpValue is 10.5 - 5 = 5.5, so y drops by 5.5 that
        // frame; past 4.2 the value turns negative and y rises.
        jumpValue = mJumpPowor - mElapsedTime * 2.5f;

        position.y -= jumpValue;

        // The dive ends once y reaches or passes GroundPosition, where y is clamped.
        if (mCharacter.GroundPosition <= position.y)
        {
            position.y = mCharacter.GroundPosition;
            mCharacter.Swim();
            mState = STATE.SWIM;
        }

        mCharacter.Transform.position = position;
    }

    public void Swim()
    {
        mCharacter.SetSwimColliderBounds();

        if (mCharacter.Control != Character.CONTROL.SWIM)
        {
            mCharacter.Swim();
        }
    }

    public void Process()
    {
        switch (mState)
        {
            case STATE.SWIM:
                Swim();
                break;
            case STATE.DIVE:
                Dive();
                break;
        }     
    }


}
