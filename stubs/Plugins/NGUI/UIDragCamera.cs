// Stand-in for NGUI's UIDragCamera: only the link to the camera it drags.
using UnityEngine;

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}
