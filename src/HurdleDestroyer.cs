using UnityEngine;

public class HurdleDestroyer : MonoBehaviour
{
	
	/// <summary>
	/// Collider가 가진 값으로 나중에 맞아서 날아갈 때 사용하게 될 center와 크기.
	/// 최종 목적지는 central offset으로 조정된다.
	/// </summary>
	private	Transform	Transform;
	private	Vector3		CenterOffset;
	private	Vector3		Size;

	void Awake ()
	{
		Transform = transform;
		Transform.position = Vector3.zero;
		CenterOffset = collider.bounds.center;
		Size = collider.bounds.extents;

		Destroy (collider);
	}
	
	/// <summary>
	/// Each frame, knocks away at most one obstacle: the first one found overlapping.
	/// </summary>
	void Update ()
	{
		Hurdle hurdle = HurdleManager.Self.Hit (Transform.position + CenterOffset, Size);
		
		if (hurdle != null) {
			hurdle.Hit ();
		}
	}
}
