using UnityEngine;

/// <summary>
/// Base of the lobby popups: hidden at start, opened by Show and closed by Hide (a close button
/// can send "Hide").
/// </summary>
public class PopupWindow : MonoBehaviour
{
	protected virtual void Start()
	{
		Hide();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
