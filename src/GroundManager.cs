using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's ground: spans at one height along the level, gaps between them.
/// </summary>
public class GroundManager : MonoBehaviour
{
	public static GroundManager Self;

	public const float GroundY = 96f;

	/// <summary>
	/// Where there is no ground: things fall through.
	/// </summary>
	public const float NoGround = -1000f;

	private List<Vector2> mSpans = new List<Vector2>();

	private void Awake()
	{
		Self = this;
	}

	/// <summary>
	/// Ground from level distance from to level distance to.
	/// </summary>
	public void AddGround(float from, float to)
	{
		mSpans.Add(new Vector2(from, to));
	}

	/// <summary>
	/// The ground y under position, if ground lies within distance of its x; NoGround over a gap.
	/// </summary>
	public float GetGroundPosition(Vector3 position, float distance, out int barrierType, out GameObject hitObject)
	{
		barrierType = 0;
		hitObject = null;
		float x = position.x + LevelViewer.Self.viewerPosition;
		foreach (Vector2 span in mSpans)
		{
			if (x + distance > span.x && x - distance < span.y)
				return GroundY;
		}
		return NoGround;
	}
}
