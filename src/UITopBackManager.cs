/// <summary>
/// Hands out the scene's dimming layer.
/// </summary>
public static class UITopBackManager
{
	private static UITopBack topBack = null;

	public static void Register(UITopBack back)
	{
		topBack = back;
	}

	/// <summary>
	/// The dimming layer, or null when the scene has none.
	/// </summary>
	public static UITopBack Get()
	{
		if (topBack == null)
			return null;
		return topBack;
	}
}
