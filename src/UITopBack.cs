using UnityEngine;

/// <summary>
/// The dimming layer put behind a popup. It registers with UITopBackManager when it wakes and is
/// hidden at start.
/// </summary>
public class UITopBack : MonoBehaviour
{
	void Awake()
	{
		UITopBackManager.Register(this);
	}

	void Start()
	{
		Hide();
	}

	/// <summary>
	/// Shows the layer at local depth z.
	/// </summary>
	public void Show(float z)
	{
		gameObject.SetActive(true);

		Vector3 position = transform.localPosition;
		position.z = z;
		transform.localPosition = position;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
