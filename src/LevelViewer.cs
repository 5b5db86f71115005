using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scrolls the level: the objects it manages move left with Speed.
/// </summary>
public class LevelViewer : MonoBehaviour
{
	public static LevelViewer Self;

	/// <summary>
	/// Scroll speed in units per second; 0 means paused.
	/// </summary>
	public float Speed = 320f;

	/// <summary>
	/// Total distance scrolled.
	/// </summary>
	public float viewerPosition;

	/// <summary>
	/// Distance scrolled in the last frame.
	/// </summary>
	public float lastMoveStep;

	private List<GameObject> mManagedObjects = new List<GameObject>();

	private void Awake()
	{
		Self = this;
	}

	/// <summary>
	/// The object scrolls with the level from now on.
	/// </summary>
	public void MakeManaged(GameObject go)
	{
		if (!mManagedObjects.Contains(go))
		{
			mManagedObjects.Add(go);
		}
	}

	/// <summary>
	/// The object no longer scrolls with the level; it moves itself.
	/// </summary>
	public void MakeUnmanaged(GameObject go)
	{
		mManagedObjects.Remove(go);
	}
}
