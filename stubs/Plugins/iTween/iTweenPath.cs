// Stand-in for iTween's iTweenPath: a named path of points in the scene, found by name while enabled.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public string pathName = string.Empty;

	/// <summary>
	/// The path's points in world space.
	/// </summary>
	public List<Vector3> nodes = new List<Vector3>();

	static List<iTweenPath> paths = new List<iTweenPath>();

	void OnEnable()
	{
		if (!paths.Contains(this)) paths.Add(this);
	}

	void OnDisable()
	{
		paths.Remove(this);
	}

	/// <summary>
	/// The points of the enabled path of that name (case ignored), or null with a warning.
	/// </summary>
	public static Vector3[] GetPath(string requestedName)
	{
		for (int i = 0; i < paths.Count; ++i)
		{
			iTweenPath path = paths[i];
			if (path != null && string.Equals(path.pathName, requestedName, System.StringComparison.OrdinalIgnoreCase))
			{
				return path.nodes.ToArray();
			}
		}
		Debug.LogWarning("iTweenPath: no path named " + requestedName);
		return null;
	}
}
