// Stand-in for 2D Toolkit's tk2dSpriteAnimationClip: a named clip of known length.
using System;

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once,
	}

	public string name = string.Empty;

	/// <summary>
	/// Seconds for one play of the clip.
	/// </summary>
	public float length = 1f;

	public WrapMode wrapMode = WrapMode.Loop;
}
