using UnityEngine;

/// <summary>
/// The run's head-up display: score and candy time, and the fall notice.
/// </summary>
public class HUD : MonoBehaviour
{
	public static HUD Self;

	public UILabel score;
	public UILabel candy;
	public GameObject fallDown;

	private void Awake()
	{
		Self = this;
	}

	private void Update()
	{
		score.text = InGameManager.Self.Score.ToString();
		candy.text = ((int)Character.Self.Status.CandyTime).ToString();
	}

	/// <summary>
	/// The runner falls into a pit.
	/// </summary>
	public void FallDown()
	{
		fallDown.SetActive(true);
	}
}
