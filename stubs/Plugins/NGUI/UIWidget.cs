// Stand-in for NGUI's UIWidget: the base of the game's labels and sprites, only what they need.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	/// <summary>
	/// Size of the widget relative to its transform's scale. A plain widget is one unit square.
	/// </summary>
	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}
}
