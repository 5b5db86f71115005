// Stand-in for 2D Toolkit's tk2dSpriteAnimator: plays its named clips in game time, only the members the game calls.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	/// <summary>
	/// The clips this animator can play, found by name.
	/// </summary>
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	tk2dSpriteAnimationClip mCurrentClip;

	float mClipTime;

	bool mPlaying;

	public bool Playing
	{
		get { return mPlaying; }
	}

	/// <summary>
	/// The clip last played, or null.
	/// </summary>
	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return mCurrentClip; }
	}

	/// <summary>
	/// Plays the named clip from its start, unless that clip is already playing.
	/// </summary>
	public void Play(string name)
	{
		tk2dSpriteAnimationClip clip = null;
		for (int i = 0; clips != null && i < clips.Length; ++i)
		{
			if (clips[i] != null && clips[i].name == name)
			{
				clip = clips[i];
				break;
			}
		}

		if (clip == null)
		{
			Debug.LogWarning(string.Format("tk2dSpriteAnimator: no clip {0} on {1}", name, gameObject.name));
			return;
		}

		if (clip == mCurrentClip && mPlaying) return;

		mCurrentClip = clip;
		mClipTime = 0f;
		mPlaying = true;
	}

	public void Stop()
	{
		mPlaying = false;
	}

	void Update()
	{
		if (!mPlaying || mCurrentClip == null) return;

		mClipTime += Time.deltaTime;

		if (mCurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once)
		{
			if (mClipTime >= mCurrentClip.length)
			{
				mClipTime = mCurrentClip.length;
				mPlaying = false;
			}
		}
		else if (mCurrentClip.length > 0f)
		{
			mClipTime %= mCurrentClip.length;
		}
	}
}
