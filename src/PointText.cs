using UnityEngine;

/// <summary>
/// Shows points won at a place in the level for a second.
/// </summary>
public class PointText : MonoBehaviour
{
	public static PointText Self;

	public UILabel label;
	private float mTime;

	private void Awake()
	{
		Self = this;
	}

	private void Update()
	{
		if (mTime > 0f)
		{
			mTime -= Time.deltaTime;
			if (mTime <= 0f)
				label.text = string.Empty;
		}
	}

	public void ShowPointText(int point, Vector3 position)
	{
		label.text = "+" + point;
		transform.position = position;
		mTime = 1f;
	}
}
