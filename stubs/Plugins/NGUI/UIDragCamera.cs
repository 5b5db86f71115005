// Stand-in for NGUI's UIDragCamera: passes a drag on its object to the camera it drags.
using UnityEngine;

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;

	void OnDrag(Vector2 delta)
	{
		if (enabled && draggableCamera != null)
			draggableCamera.Drag(delta);
	}
}
