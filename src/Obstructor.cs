using UnityEngine;

/// <summary>
/// An obstructor event of the run; Self is null while none is active.
/// </summary>
public class Obstructor : MonoBehaviour
{
	public static Obstructor Self;

	private void Awake()
	{
		Self = this;
	}
}
