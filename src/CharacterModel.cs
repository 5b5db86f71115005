using UnityEngine;

/// <summary>
/// One Spine model of the runner: an Animatable whose clips are named after TYPE.
/// </summary>
public class CharacterModel : Animatable
{
	/// <summary>
	/// The runner's animations; the clip of RUN_DAMAGE is "RUN-DAMAGE".
	/// </summary>
	public enum TYPE
	{
		RUN,
		JUMP,
		RUN_DAMAGE,
		GAMEOVER,
		SWIM,
		FEVER,
		WIRE_MOVEMENT,
	}

	public tk2dSpineAnimation mAnimation;

	public static string ClipName(TYPE type)
	{
		return type.ToString().Replace('_', '-');
	}

	/// <summary>
	/// The pose clips play once; the others loop.
	/// </summary>
	public static bool IsLoop(TYPE type)
	{
		return type != TYPE.JUMP && type != TYPE.RUN_DAMAGE && type != TYPE.GAMEOVER;
	}

	protected override void Awake()
	{
		base.Awake();
		mAnimation = GetComponent<tk2dSpineAnimation>();
	}

	/// <summary>
	/// True while the clip is the one on the track and has not ended.
	/// </summary>
	public bool IsPlaying(string clip)
	{
		Spine.Animation current = mAnimation.state.GetAnimation(0);
		return current != null && current.Name == clip && IsPlay();
	}
}
