// Stand-in for 2D Toolkit's tk2dSprite: only the members the game calls.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	/// <summary>
	/// Tint of the sprite.
	/// </summary>
	public Color color = Color.white;

	/// <summary>
	/// Bounds of the sprite's mesh in local space. Missing art is blank, so they are empty.
	/// </summary>
	public Bounds GetBounds()
	{
		return new Bounds(Vector3.zero, Vector3.zero);
	}
}
