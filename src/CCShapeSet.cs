/*
 * Loads one shape set asset and indexes its shapes by lower-cased asset name, so lookups are
 * case-insensitive; Init must run before any lookup, since each one dereferences the static
 * instance.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CCShapeSet : ScriptableObject {

	[System.Serializable]
	public class Shape
	{
		public CCShape shape;
		public string shapeGUID;
	}

	public Shape[] shapes;

	private Dictionary<string, CCShape> shapeMap;

	private static CCShapeSet inst = null;

	public static CCShapeSet Instance { get { return inst; } }

	private void Mapping()
	{
		shapeMap = new Dictionary<string, CCShape>();
		if(shapes != null)
		for(int i = 0; i < shapes.Length; ++i)
		{
			// Two shapes whose names differ only by case make Add throw.
			shapeMap.Add(shapes[i].shape.name.ToLower(), shapes[i].shape);
		}
	}

	public static void Init()
	{
		inst = DownloadableAssets.Get<CCShapeSet>("shapes/shapeset");
		inst.Mapping();
	}

	public static bool Contains(string shapeName)
	{
		return inst.shapeMap.ContainsKey(shapeName.ToLower());
	}
	
	public static CCShape Get(string shapeName)
	{
		// Throws for an unknown name, while TryGet returns null instead.
		return inst.shapeMap[shapeName.ToLower()];
	}
	
	public static CCShape TryGet(string shapeName)
	{
		CCShape shape = null;
		inst.shapeMap.TryGetValue(shapeName.ToLower(), out shape);
		return shape;
	}
}
