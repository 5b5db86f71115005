using UnityEngine;

/// <summary>
/// One Spine model of the runner.
/// </summary>
public class CharacterModel : MonoBehaviour
{
	/// <summary>
	/// The runner's animations.
	/// </summary>
	public enum TYPE
	{
		RUN,
		RUN_DAMAGE,
		GAMEOVER,
		SWIM,
		FEVER,
		WIRE_MOVEMENT,
	}

	public tk2dSpineAnimation mAnimation;
}
