/// <summary>
/// A level of the run while it is played.
/// </summary>
public class CCRtLevel
{
	/// <summary>
	/// The game speed (Time.timeScale) of this level.
	/// </summary>
	public float timeScale = 1f;
}
