using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's ground: spans at one height along the level, gaps between them; and water spans,
/// whose surface is the ground under the runner there and whose floor is at the ground's height.
/// </summary>
public class GroundManager : MonoBehaviour
{
	public static GroundManager Self;

	public const float GroundY = 96f;

	/// <summary>
	/// Where there is no ground: things fall through.
	/// </summary>
	public const float NoGround = -1000f;

	public const float WaterY = 380f;

	/// <summary>
	/// The stretch at each end of a water span where the runner goes in and comes out.
	/// </summary>
	public const float WaterEdge = 200f;

	private List<Vector2> mSpans = new List<Vector2>();
	private List<Vector2> mWaters = new List<Vector2>();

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
	/// Water from level distance from to level distance to, over the ground.
	/// </summary>
	public void AddWater(float from, float to)
	{
		mWaters.Add(new Vector2(from, to));
	}

	/// <summary>
	/// The layer under position: in water the water's (going in, under the surface or on it,
	/// coming out), else the ground's.
	/// </summary>
	public int GetLayer(Vector3 position)
	{
		float x = position.x + LevelViewer.Self.viewerPosition;
		foreach (Vector2 water in mWaters)
		{
			if (x < water.x || x > water.y)
				continue;
			if (x < water.x + WaterEdge)
				return LayerMask.NameToLayer("InWaterIn");
			if (x > water.y - WaterEdge)
				return LayerMask.NameToLayer("InWaterOut");
			return LayerMask.NameToLayer(position.y < WaterY ? "InWater" : "Water");
		}
		return LayerMask.NameToLayer("Ground");
	}

	/// <summary>
	/// The water surface over water; else the ground y under position, if ground lies within distance of its x; NoGround over a gap.
	/// </summary>
	public float GetGroundPosition(Vector3 position, float distance, out int barrierType, out GameObject hitObject)
	{
		barrierType = 0;
		hitObject = null;
		float x = position.x + LevelViewer.Self.viewerPosition;
		foreach (Vector2 water in mWaters)
		{
			if (x >= water.x && x <= water.y)
				return WaterY;
		}
		foreach (Vector2 span in mSpans)
		{
			if (x + distance > span.x && x - distance < span.y)
				return GroundY;
		}
		return NoGround;
	}
}
