// Stand-in for NGUI's UIDraggableCamera: a marker on the scrolling camera, reached through its camera.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UIDraggableCamera : MonoBehaviour
{
}
