using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Small shared helpers: text assets, scene lookups, partner models, animation and math.
/// </summary>
public static class Helper
{
	public static readonly Vector3 VEC3_ONE = Vector3.one;

	/// <summary>
	/// Reader over the text of Resources/path; null when the asset is missing.
	/// </summary>
	public static StringReader LoadTextAsset(string path)
	{
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset == null)
			return null;

		return new StringReader(asset.text);
	}

	/// <summary>
	/// The T on the object at an absolute hierarchy path, or null.
	/// </summary>
	public static T FindObject<T>(string path) where T : Component
	{
		GameObject go = GameObject.Find(path);
		if (go == null)
			return null;

		return go.GetComponent<T>();
	}

	/// <summary>
	/// A new, unparented instance of the partner model prefab Resources/Candymon/modelName, or null.
	/// </summary>
	public static GameObject CreateCandymonModel(string modelName)
	{
		if (string.IsNullOrEmpty(modelName))
			return null;

		GameObject prefab = Resources.Load("Candymon/" + modelName, typeof(GameObject)) as GameObject;
		if (prefab == null)
			return null;

		GameObject model = Object.Instantiate(prefab) as GameObject;
		model.name = prefab.name;
		return model;
	}

	/// <summary>
	/// Sprite name of a class icon: "s" gives "class_s".
	/// </summary>
	public static string GetClassIconName(string classLetter)
	{
		if (string.IsNullOrEmpty(classLetter))
			return string.Empty;

		return "class_" + classLetter.ToLower();
	}

	/// <summary>
	/// Returns the object to its pool after the wait; run it with StartCoroutine.
	/// </summary>
	public static IEnumerator AutoUnspawnObject(GameObject go, float wait)
	{
		yield return new WaitForSeconds(wait);

		if (go != null)
			CCSys.Unspawn(go);
	}

	/// <summary>
	/// Starts the animation over on the object's tk2dSpineAnimation.
	/// </summary>
	public static void SetAnimation(GameObject go, string animationName, bool loop = true, float speed = 1.0f)
	{
		if (go == null)
			return;

		tk2dSpineAnimation animation = go.GetComponent<tk2dSpineAnimation>();
		if (animation == null)
			return;

		animation.loop = loop;
		animation.animationSpeed = speed;
		animation.animationName = animationName;
	}

	/// <summary>
	/// Box overlap in x and y: the box [min, max] against the box center ± halfSize.
	/// </summary>
	public static bool Contains(Vector3 min, Vector3 max, Vector3 center, Vector3 halfSize)
	{
		if (center.x + halfSize.x < min.x || center.x - halfSize.x > max.x)
			return false;
		if (center.y + halfSize.y < min.y || center.y - halfSize.y > max.y)
			return false;

		return true;
	}

	/// <summary>
	/// Y of the highest collider top in layerMask at or below position, within radius of its x;
	/// position.y when there is none. There is no physics: enabled colliders are looked over.
	/// </summary>
	public static float CheckCollider(Vector3 position, float radius, int layerMask)
	{
		bool found = false;
		float groundY = position.y;

		Object[] colliders = Object.FindObjectsOfType(typeof(Collider));
		for (int i = 0; i < colliders.Length; ++i)
		{
			Collider collider = colliders[i] as Collider;
			if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
				continue;

			Bounds bounds = collider.bounds;
			if (bounds.max.x < position.x - radius || bounds.min.x > position.x + radius)
				continue;

			float top = bounds.max.y;
			if (top <= position.y && (!found || top > groundY))
			{
				found = true;
				groundY = top;
			}
		}

		return groundY;
	}

	/// <summary>
	/// Ease-out of the given power: from at t = 0, from + change at t >= 1.
	/// </summary>
	public static float HigherPowersInv(float t, float power, float from, float change)
	{
		t = Mathf.Clamp01(t);
		return from + change * (1.0f - Mathf.Pow(1.0f - t, power));
	}

	/// <summary>
	/// Point at t on the cubic Bezier curve p0, p1, p2, p3.
	/// </summary>
	public static Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
	{
		float u = 1.0f - t;
		float uu = u * u;
		float tt = t * t;

		Vector3 p = p0 * (uu * u);
		p += p1 * (3.0f * uu * t);
		p += p2 * (3.0f * u * tt);
		p += p3 * (tt * t);
		return p;
	}
}
