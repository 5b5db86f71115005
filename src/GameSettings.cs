/// <summary>
/// Player settings read by the scenery.
/// </summary>
public static class GameSettings
{
	/// <summary>
	/// Screen dimming step: each step takes 25% off the background brightness, down to 50%.
	/// </summary>
	public static int ScreenStep = 0;
}
