using UnityEngine;

/// <summary>
/// Pooled object that plays Spine animations through the tk2dSpineAnimation on its GameObject.
/// </summary>
public class Animatable : CCPoolable
{
	private tk2dSpineAnimation mSpineAnimation;

	/// <summary>
	/// The entry queued by PlayQueuedAnimation, with its loop flag and speed, until it starts.
	/// </summary>
	private Spine.TrackEntry mQueued;
	private bool mQueuedLoop;
	private float mQueuedSpeed;

	/// <summary>
	/// Only caches the component: the order of Awake against tk2dSpineAnimation is not defined, so
	/// its state is not used here.
	/// </summary>
	protected virtual void Awake()
	{
		mSpineAnimation = GetComponent<tk2dSpineAnimation>();
	}

	protected virtual void Update()
	{
		StartQueued();
	}

	/// <summary>
	/// tk2dSpineAnimation copies its own loop onto the playing entry each frame and stops a finished
	/// one-shot, so once the queued entry plays, the component takes its loop flag and speed.
	/// </summary>
	private void StartQueued()
	{
		if (mQueued != null && mSpineAnimation.state.GetCurrent(0) == mQueued)
		{
			mSpineAnimation.loop = mQueuedLoop;
			mSpineAnimation.animationSpeed = mQueuedSpeed;
			mQueued = null;
		}
	}

	/// <summary>
	/// Restarts the clip name on track 0 with the given loop flag and speed.
	/// </summary>
	public virtual void PlayAnimation(string name, bool loop = true, float speed = 1f)
	{
		if (mSpineAnimation == null || mSpineAnimation.state == null)
			return;

		mQueued = null;
		mSpineAnimation.loop = loop;
		mSpineAnimation.animationSpeed = speed;
		mSpineAnimation.animationName = name;
	}

	/// <summary>
	/// Plays name once the current clip has ended.
	/// </summary>
	public void PlayQueuedAnimation(string name, bool loop, float speed = 1f)
	{
		if (mSpineAnimation == null || mSpineAnimation.state == null)
			return;

		mQueued = mSpineAnimation.state.AddAnimation(0, name, loop, 0f);
		mQueuedLoop = loop;
		mQueuedSpeed = speed;
		StartQueued();
	}

	/// <summary>
	/// True while a clip is set and is looping or not yet finished.
	/// </summary>
	public virtual bool IsPlay()
	{
		if (mSpineAnimation == null || mSpineAnimation.state == null)
			return false;

		if (mSpineAnimation.state.GetAnimation(0) == null)
			return false;

		return mSpineAnimation.loop || !mSpineAnimation.state.IsComplete(0);
	}

	/// <summary>
	/// 0 freezes the clip on its current frame, 1 is normal speed.
	/// </summary>
	public virtual void SetAnimationSpeed(float speed)
	{
		if (mSpineAnimation == null)
			return;

		mSpineAnimation.animationSpeed = speed;
	}

	public bool HasAnimation(string name)
	{
		if (mSpineAnimation == null)
			return false;

		return mSpineAnimation.HasAnimation(name);
	}

	/// <summary>
	/// Clears track 0; IsPlay is false afterwards.
	/// </summary>
	public void StopAnimation()
	{
		if (mSpineAnimation == null || mSpineAnimation.state == null)
			return;

		mQueued = null;
		mSpineAnimation.state.ClearTrack(0);
	}

	/// <summary>
	/// Sets the loop flag of the running clip; without loop it ends after its current cycle.
	/// </summary>
	public void SetLoop(bool loop)
	{
		if (mSpineAnimation == null)
			return;

		mSpineAnimation.loop = loop;
	}
}
