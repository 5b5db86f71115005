using UnityEngine;

/// <summary>
/// The run.
/// </summary>
public class InGameManager : MonoBehaviour
{
	public static InGameManager Self;

	public int Score;

	private void Awake()
	{
		Self = this;
	}
}
