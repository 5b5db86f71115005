// Stand-in for NGUI's UITweener: a tween of factor 0..1 advanced each Update, only the members the game calls.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;

	public Style style = Style.Once;

	/// <summary>
	/// Seconds for the factor to go from 0 to 1.
	/// </summary>
	public float duration = 1f;

	/// <summary>
	/// When a Once tween ends, callWhenFinished is sent to this object with the tween as argument.
	/// </summary>
	public GameObject eventReceiver;

	public string callWhenFinished;

	// 0 at "from", 1 at "to".
	float mFactor = 0f;

	// 1 plays forward, -1 backward.
	float mDirection = 1f;

	/// <summary>
	/// Enables the tween and runs it forward (towards 1) or back (towards 0) from where it is.
	/// </summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>
	/// Puts the tween back at the start of its current direction and applies that pose.
	/// </summary>
	public void Reset()
	{
		mFactor = (mDirection > 0f) ? 0f : 1f;
		Sample(mFactor, false);
	}

	void Update()
	{
		float step = (duration > 0f) ? Time.deltaTime / duration : 1f;
		mFactor += step * mDirection;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor += Mathf.Ceil(-mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 2f - mFactor;
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mDirection = -mDirection;
			}
		}

		if (style == Style.Once && AtEnd())
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);

			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}

			// The receiver may have played the tween again; only a tween still at its end stops.
			if (AtEnd()) enabled = false;
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	bool AtEnd()
	{
		return (mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f);
	}

	void Sample(float factor, bool isFinished)
	{
		float value = Mathf.Clamp01(factor);

		switch (method)
		{
		case Method.EaseIn:
			value = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - value));
			break;
		case Method.EaseOut:
			value = Mathf.Sin(0.5f * Mathf.PI * value);
			break;
		case Method.EaseInOut:
			value = value - Mathf.Sin(2f * Mathf.PI * value) / (2f * Mathf.PI);
			break;
		}
		OnUpdate(value, isFinished);
	}

	/// <summary>
	/// Applies the eased factor to the tweened property.
	/// </summary>
	protected abstract void OnUpdate(float factor, bool isFinished);
}
