using UnityEngine;

/// <summary>
/// Box beside a partner that raises the points of the items it overlaps: each item it meets
/// gives its points twice when collected. The box is HurdleUpgrader's, a tall strip 200 wide
/// just ahead of this object's x.
/// </summary>
public class PointUpgrader : MonoBehaviour
{
	private Transform Transform;
	private Vector3 CenterOffset;
	private Vector3 Size;

	void Awake()
	{
		Transform = transform;
		Transform.position = Vector3.zero;
		CenterOffset = new Vector3(100f, -300f, 0f);
		Size = new Vector3(100f, 600f, 0f);
	}

	void Update()
	{
		Vector3 center = Transform.position + CenterOffset;
		for (int i = Item.Spawned.Count - 1; i >= 0; --i)
		{
			Item item = Item.Spawned[i];
			// An item destroyed outside its pool is forgotten.
			if (item == null)
				Item.Spawned.RemoveAt(i);
			else if (!item.PointUp && item.Overlaps(center, Size))
				item.PointUp = true;
		}
	}

	public void Active(bool active)
	{
		gameObject.SetActive(active);
	}
}
