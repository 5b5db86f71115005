using UnityEngine;

/// <summary>
/// The run's head-up display.
/// </summary>
public class HUD : MonoBehaviour
{
	public static HUD Self;

	private void Awake()
	{
		Self = this;
	}

	/// <summary>
	/// The runner falls into a pit.
	/// </summary>
	public void FallDown()
	{
	}
}
