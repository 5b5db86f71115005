// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: an asset holding the collection's materials.
using UnityEngine;

public class tk2dSpriteCollectionData : ScriptableObject
{
	/// <summary>
	/// The collection's materials; the first is the base of the Spine user materials.
	/// </summary>
	public Material[] materials = new Material[0];

	/// <summary>
	/// The collection to use on this platform: there is only one, so itself.
	/// </summary>
	public tk2dSpriteCollectionData inst
	{
		get { return this; }
	}
}
