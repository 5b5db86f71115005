// Stand-in for NGUI's UISprite: only the members the game calls.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
	}

	/// <summary>
	/// Name of the sprite in the atlas; empty for missing art.
	/// </summary>
	public string spriteName = string.Empty;

	Type mType = Type.Simple;

	/// <summary>
	/// How the sprite is drawn. Subclasses may fix it by overriding the getter.
	/// </summary>
	public virtual Type type
	{
		get { return mType; }
		set { mType = value; }
	}
}
