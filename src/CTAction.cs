/// <summary>
/// One recorded runner action: the runner's height at a run distance. The followers replay it
/// when they reach that distance.
/// </summary>
public class CTAction
{
	/// <summary>
	/// The runner's Distance when it was recorded.
	/// </summary>
	public float DISTANCE;

	/// <summary>
	/// The runner's y at that distance.
	/// </summary>
	public float HEIGHT;

	/// <summary>
	/// Gives the action back once it is used.
	/// </summary>
	public void Release()
	{
	}
}
