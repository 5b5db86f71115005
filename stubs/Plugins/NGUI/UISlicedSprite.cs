// Stand-in for NGUI's UISlicedSprite: a sprite whose type is Sliced; src/UITiledSprite.cs overrides it.
using UnityEngine;

public class UISlicedSprite : UISprite
{
	public override Type type
	{
		get { return Type.Sliced; }
	}
}
