using UnityEngine;

/// <summary>
/// Blinks the alpha of a Spine skeleton between alpha and 0 every interval for a time, then leaves
/// it at alpha. Process is called each frame.
/// </summary>
public class Blinker
{
	public delegate void EventDelegate();

	private tk2dSpineSkeleton mTarget;
	private float mTime;
	private float mInterval;
	private float mAlpha;
	private float mElapsedTime;
	private EventDelegate mEndDelegate;
	private bool mIsIng;

	/// <summary>
	/// True from BeginAlpha until the time has run out.
	/// </summary>
	public bool IsIng
	{
		get { return mIsIng; }
	}

	public void BeginAlpha(Animatable target, float time, float interval, float alpha, EventDelegate endDelegate)
	{
		BeginAlpha(target.GetComponent<tk2dSpineSkeleton>(), time, interval, alpha, endDelegate);
	}

	public void BeginAlpha(tk2dSpineSkeleton target, float time, float interval, float alpha, EventDelegate endDelegate)
	{
		mTarget = target;
		mTime = time;
		mInterval = interval;
		mAlpha = alpha;
		mEndDelegate = endDelegate;
		mElapsedTime = 0f;
		mIsIng = true;
	}

	/// <summary>
	/// Ends the blink once the time has run out and calls the end delegate.
	/// </summary>
	public void Process()
	{
		if (!mIsIng)
			return;

		mElapsedTime += Time.deltaTime;

		if (mElapsedTime >= mTime)
		{
			mIsIng = false;
			SetAlpha(mAlpha);
			if (mEndDelegate != null)
			{
				mEndDelegate();
			}
		}
		else
		{
			// Shown at alpha for one interval, hidden for the next.
			SetAlpha((int)(mElapsedTime / mInterval) % 2 == 0 ? mAlpha : 0f);
		}
	}

	private void SetAlpha(float alpha)
	{
		if (mTarget != null && mTarget.skeleton != null)
		{
			mTarget.skeleton.A = alpha;
		}
	}
}
