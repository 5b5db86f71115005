using UnityEngine;

/// <summary>
/// One wood chip laid by a WoodchipTailer's skill. It scrolls with the level from the start, shows
/// after its delay, then breaks every hurdle its box (the collider's) meets, and gives itself back
/// to its tailer once it has scrolled off the screen.
/// </summary>
public class Woodchip : CCPoolable
{
	private float mDeleyTime;
	private WoodchipTailer mTailer;
	private float mElapsedTime;
	private bool mShown;
	private bool mInFever;
	private Vector3 mCenterOffset;
	private Vector3 mSize;

	private void Awake()
	{
		mCenterOffset = collider.bounds.center - transform.position;
		mSize = collider.bounds.extents;
	}

	public override void Spawn()
	{
		mElapsedTime = 0f;
		mShown = false;
		mInFever = false;
		renderer.enabled = false;
	}

	public void SetDeleyTime(float deleyTime)
	{
		mDeleyTime = deleyTime;
	}

	public void SetTailer(WoodchipTailer tailer)
	{
		mTailer = tailer;
	}

	/// <summary>
	/// Fever hides the chip: it waits where it is until OutFever.
	/// </summary>
	public void InFever()
	{
		mInFever = true;
	}

	public void OutFever()
	{
		mInFever = false;
	}

	private void Update()
	{
		if (mInFever)
			return;

		Vector3 position = transform.position;
		position.x -= LevelViewer.Self.Speed * Time.deltaTime;
		transform.position = position;

		if (!mShown)
		{
			mElapsedTime += Time.deltaTime;
			if (mElapsedTime < mDeleyTime)
				return;
			mShown = true;
			renderer.enabled = true;
			Helper.SetAnimation(gameObject, "animation");
		}

		Hurdle hurdle = HurdleManager.Self.Hit(position + mCenterOffset, mSize);
		if (hurdle != null)
			hurdle.Boom();

		if (position.x < -200f)
			mTailer.RemoveWoodchip(this);
	}
}
