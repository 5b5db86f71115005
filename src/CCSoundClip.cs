/*
 * Serializable settings for one sound, together with runtime bookkeeping used by the player and
 * helpers that convert between semitones and pitch factors.
 */
using UnityEngine;

[System.Serializable]
public class CCSoundClip
{
	public string name;
	public string groupName;
	
	[System.NonSerialized]
	public CCSoundClipGroup group;
	
	public float volume;
	public float pitch;
	public bool loop;
	/// <summary>
	/// A value of 0 or less means no limit on simultaneous plays, and the pool may grow for this
	/// clip.
	/// </summary>
	public int maxPolies;
	public float delay;
	/// <summary>
	/// The minimum number of seconds between two plays of this clip, checked in _Play against real
	/// time.
	/// </summary>
	public float minPlayGab = 0.1f;
	
	public AudioClip audioClip;

	public float randomVolumeRange;
	public bool randomStartTime;
	public float randomPitchRange;
	public float randomDelayTime;

	public string volumeGroupName;

	// NOTE: members for run-time
	[System.NonSerialized]
	public float lastPlayedTime = 0.0f;

	[System.NonSerialized]
	public int playedCount = 0;
	
	
	// NOTE: save temporal result not to calculate it again.
	private float cachedDataVolume = -1.0f;
	private float cachedDataPitch = -1.0f;

	public float DataVolume
	{
		get
		{
			if (cachedDataVolume == -1.0f)
			{
				cachedDataVolume = volume;
				if (group != null)
				{
					cachedDataVolume *= group.volume;
				}
			}
			return cachedDataVolume;
		}
	}
	
	public float DataPitch
	{
		get
		{
			if (cachedDataPitch == -1.0f)
			{
				cachedDataPitch = pitch;
				if (group != null)
				{
					cachedDataPitch *= group.pitch;
				}
			}
			return cachedDataPitch;
		}
	}
	

	public static float TransformVolume(float volume)
	{
		// Example: 0.5 becomes 0.5^1.6, about 0.33, so mid-range volumes are turned down more than
		// a straight line would.
		return Mathf.Pow(volume, 1.6f);
	}
	
	public static float TransformPitch(float pitchSemiTones)
	{
		// Example: 12 semitones gives 2.0, -12 gives 0.5 and 0 gives 1. InverseTransformPitch maps
		// 2.0 back to 12.
		return Mathf.Pow(2.0f, pitchSemiTones / 12.0f);
	}
	
	public static float InverseTransformPitch(float pitch)
	{
		return Mathf.Log(pitch) / Mathf.Log(2.0f) * 12.0f;
	}
}
