using UnityEngine;

/// <summary>
/// Box beside a partner that raises the points of the items it overlaps.
/// </summary>
public class PointUpgrader : MonoBehaviour
{
	public void Active(bool active)
	{
		gameObject.SetActive(active);
	}
}
