/*
 * Distance and direction helpers that use only X and Y, ignoring Z.
 */
using UnityEngine;

public static class Vector3Util 
{
	/// <summary>
	/// Equals DistanceXY squared, without the square root.
	/// </summary>
	public static float SquaredDistanceXY( Vector3 a, Vector3 b )
	{
		float dX = b.x - a.x;
		float dY = b.y - a.y;
		return dX * dX + dY * dY;
	}
	public static float DistanceXY( Vector3 a, Vector3 b )
	{
		float dX = b.x - a.x;
		float dY = b.y - a.y;
		return Mathf.Sqrt( dX * dX + dY * dY );
	}

	public static Vector2 DirectionXY( Vector3 a, Vector3 b )
	{
		return new Vector2( b.x - a.x, b.y - a.y );
	}
	public static Vector2 NormalXY( Vector3 a, Vector3 b )
	{
		return DirectionXY( a, b ).normalized;
	}
}
