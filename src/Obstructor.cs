using UnityEngine;

/// <summary>
/// An obstructor event of the run; Self is null while none is on the run (a destroyed one compares
/// equal to null). The item maker's timer stands still while there is one.
/// </summary>
public class Obstructor : MonoBehaviour
{
	public static Obstructor Self;

	private void Awake()
	{
		Self = this;
	}
}
