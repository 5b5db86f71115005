// Stand-in for NGUI's UIDraggablePanel: only ResetPosition, which puts the panel back where it started.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	Vector3 mStartPosition;

	bool mHasStart = false;

	void Awake()
	{
		RememberStart();
	}

	/// <summary>
	/// Scrolls the panel back to its starting position.
	/// </summary>
	public void ResetPosition()
	{
		RememberStart();
		transform.localPosition = mStartPosition;
	}

	void RememberStart()
	{
		if (!mHasStart)
		{
			mStartPosition = transform.localPosition;
			mHasStart = true;
		}
	}
}
