/*
 * Counts down a timed effect with an optional start delay. While it runs, an in-progress callback
 * gets the total and elapsed time each frame; at the end, an end callback fires once.
 */
using UnityEngine;

public class TimeControler{
    public enum  STATE {ING, END}
    public STATE mState = STATE.END;
    private Character mCharacter;
    private float mTime = 20f;
    private float mDeley;
    private Timer mElapsedTime = new Timer();
    private EventIngDelegate mIngDelegate;
    private EventDelegate mEndDelegate;

    public TimeControler(Character character) {
        mCharacter = character;
    }

    public bool IsIng {
        get { return mState == STATE.ING ; }
    }

    public void Begin(float time, 
                      EventIngDelegate ingDelegate = null, EventDelegate endDelegate = null, float deley = 0f) {
        // A shorter request does not cut a running countdown. Example: 20 s with 5 s elapsed
        // leaves 15, so Begin(10) is ignored, callbacks included, while Begin(18) restarts.
        if(mState == STATE.ING && (mTime - mElapsedTime.ElapsedTime) > time) { return; }
        mState = STATE.ING;
        mElapsedTime.Reset();
        mTime = time;
        mDeley = deley;
        mIngDelegate = ingDelegate;
        mEndDelegate = endDelegate;
    }

    public void Process(){
        if (mState == STATE.ING) {
            mElapsedTime.Update();

            // The delay is reduced by each frame's time, and the countdown starts after it.
            if(mDeley > 0f) { mDeley -= mElapsedTime.ElapsedTime; mElapsedTime.Reset(); return; }

            if(mTime <= mElapsedTime.ElapsedTime) {
                mState = STATE.END;
                if(mEndDelegate != null) { mEndDelegate(); }
                return;
            }
            if(mIngDelegate != null) {  mIngDelegate(mTime, mElapsedTime.ElapsedTime); }
        }
        
    }
    public delegate void EventDelegate();
    public delegate void EventIngDelegate(float time, float elapsedTime);
}
