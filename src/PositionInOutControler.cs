using UnityEngine;

/// <summary>
/// Moves a transform out to a position over a time and keeps it there; In moves it back to
/// OriginalPosition. IsIng stays true until it is back in or stopped.
/// </summary>
public class PositionInOutControler
{
	private enum State
	{
		OUT,
		STAY,
		IN,
		END,
	}

	private Transform TargetTransform;

	/// <summary>
	/// Where the transform was at Begin, and where In brings it back to. Callers may move it.
	/// </summary>
	public Vector3 OriginalPosition;

	private Vector3 mOutPosition;
	private Vector3 mInStartPosition;
	private float mTime;
	private float mElapsedTime;
	private State mState = State.END;

	public bool IsIng
	{
		get { return mState != State.END; }
	}

	public void Begin(Transform targetTransform, Vector3 outPosition, float time)
	{
		TargetTransform = targetTransform;
		OriginalPosition = targetTransform.position;
		mOutPosition = outPosition;
		mTime = time;
		mElapsedTime = 0f;
		mState = State.OUT;
	}

	/// <summary>
	/// Moves back from where the transform is now to OriginalPosition, in the same time.
	/// </summary>
	public void In()
	{
		mInStartPosition = TargetTransform.position;
		mElapsedTime = 0f;
		mState = State.IN;
	}

	public void Stop()
	{
		mState = State.END;
	}

	public void Process()
	{
		if (mState == State.OUT)
		{
			mElapsedTime += Time.deltaTime;
			float t = (mTime > 0f) ? Mathf.Min(1f, mElapsedTime / mTime) : 1f;
			TargetTransform.position = Vector3.Lerp(OriginalPosition, mOutPosition, t);
			if (t >= 1f)
			{
				mState = State.STAY;
			}
		}
		else if (mState == State.IN)
		{
			mElapsedTime += Time.deltaTime;
			float t = (mTime > 0f) ? Mathf.Min(1f, mElapsedTime / mTime) : 1f;
			TargetTransform.position = Vector3.Lerp(mInStartPosition, OriginalPosition, t);
			if (t >= 1f)
			{
				mState = State.END;
			}
		}
	}
}
