// Stand-in for NGUI's UIDraggableCamera: the scrolling camera, moved against the finger's drag so the view follows it.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UIDraggableCamera : MonoBehaviour
{
	/// <summary>
	/// Share of the drag applied on each axis; (0, 1) scrolls vertically only.
	/// </summary>
	public Vector2 scale = Vector2.one;

	/// <summary>
	/// Moves the camera by the drag (in screen pixels, one unit each) times scale, the other way:
	/// a finger moving up by 10 moves the camera down by 10, so the content moves up with it.
	/// </summary>
	public void Drag(Vector2 delta)
	{
		transform.localPosition -= new Vector3(delta.x * scale.x, delta.y * scale.y, 0f);
	}
}
