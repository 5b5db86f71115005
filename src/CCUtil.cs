using UnityEngine;

public static class CCUtil
{
	/// <summary>
	/// SetActive that accepts a missing object.
	/// </summary>
	public static void SafeSetActive(GameObject go, bool active)
	{
		if (go != null)
			go.SetActive(active);
	}
}
