using UnityEngine;

/// <summary>
/// The level's ground.
/// </summary>
public class GroundManager : MonoBehaviour
{
	public static GroundManager Self;

	private void Awake()
	{
		Self = this;
	}

	/// <summary>
	/// The ground y under position; -1000 where there is no ground, so things fall through.
	/// </summary>
	public float GetGroundPosition(Vector3 position, float distance, out int barrierType, out GameObject hitObject)
	{
		barrierType = 0;
		hitObject = null;
		return -1000f;
	}
}
