using UnityEngine;

/// <summary>
/// The runner's item magnet: items within its reach fly to the runner. The reach grows with the
/// step, the larger of the default step (a skill's; 0 is none) and the magnet item's while it lasts.
/// </summary>
public class MagnetControler
{
	public const float ReachPerStep = 160f;

	/// <summary>
	/// The step of the magnet item.
	/// </summary>
	public const int ItemStep = 2;

	private int mDefaultStep;
	private int mItemStep;
	private float mTime;
	private Timer mElapsedTime = new Timer();

	public void SetDefaultStep(int step)
	{
		mDefaultStep = step;
	}

	public float Reach
	{
		get { return Mathf.Max(mDefaultStep, mItemStep) * ReachPerStep; }
	}

	/// <summary>
	/// The magnet item, for time seconds.
	/// </summary>
	public void Begin(float time)
	{
		mItemStep = ItemStep;
		mTime = time;
		mElapsedTime.Reset();
	}

	public void Process()
	{
		if (mItemStep == 0)
			return;

		mElapsedTime.Update();
		if (mElapsedTime.ElapsedTime >= mTime)
			mItemStep = 0;
	}
}
