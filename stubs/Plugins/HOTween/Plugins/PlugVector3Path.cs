// Stand-in for HOTween's PlugVector3Path: moves a Vector3 property along a path of points.
using UnityEngine;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween.Plugins
{
	public class PlugVector3Path : ABSTweenPlugin
	{
		Vector3[] path;

		PathType pathType;

		/// <summary>
		/// path holds the points passed through in order, the first being the start; Curved joins
		/// them with a smooth curve through every point, Linear with straight lines.
		/// </summary>
		public PlugVector3Path(Vector3[] path, PathType pathType)
		{
			this.path = (path == null) ? new Vector3[0] : (Vector3[])path.Clone();
			this.pathType = pathType;
		}

		/// <summary>
		/// Each segment between two points takes an equal share of t: with three points, t 0.5 is
		/// the middle point.
		/// </summary>
		internal override object Evaluate(object startValue, float t)
		{
			if (path.Length == 0) return startValue;
			if (path.Length == 1 || t <= 0f) return path[0];
			if (t >= 1f) return path[path.Length - 1];

			int segments = path.Length - 1;
			float position = t * segments;
			int i = Mathf.Min((int)position, segments - 1);
			float u = position - i;

			Vector3 p1 = path[i];
			Vector3 p2 = path[i + 1];
			if (pathType == PathType.Linear) return p1 + (p2 - p1) * u;

			// Catmull-Rom through p1 and p2; the end points stand in for the missing neighbours.
			Vector3 p0 = path[Mathf.Max(i - 1, 0)];
			Vector3 p3 = path[Mathf.Min(i + 2, path.Length - 1)];
			float u2 = u * u;
			float u3 = u2 * u;
			return 0.5f * (2f * p1
				+ (p2 - p0) * u
				+ (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2
				+ (3f * p1 - p0 - 3f * p2 + p3) * u3);
		}
	}
}
