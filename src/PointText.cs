using UnityEngine;

/// <summary>
/// Shows points won at a place in the level.
/// </summary>
public class PointText : MonoBehaviour
{
	public static PointText Self;

	private void Awake()
	{
		Self = this;
	}

	public void ShowPointText(int point, Vector3 position)
	{
	}
}
