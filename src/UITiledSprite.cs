using UnityEngine;

/// <summary>
/// Tiled sprite is a a sprite that retains its resolution by dividing it up into 9 pieces, stretching only
/// the ones that don't need to retain their size. Tiled sprites are used for textured panels and window backgrounds.
/// Similar to UISlicedSprite, but tiles the textures instead of simply stretching them.
/// </summary>

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	/// <summary>
	/// Tiled sprites always use the tiled type.
	/// </summary>

	public override Type type { get { return Type.Tiled; } }
}
