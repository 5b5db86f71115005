using System.Collections.Generic;

/// <summary>
/// One recorded runner action: the runner's height at a run distance. The followers replay it
/// when they reach that distance. Actions are pooled: each follower gets its own and releases it.
/// </summary>
public class CTAction
{
	private static Stack<CTAction> mPool = new Stack<CTAction>();

	/// <summary>
	/// The runner's Distance when it was recorded.
	/// </summary>
	public float DISTANCE;

	/// <summary>
	/// The runner's y at that distance.
	/// </summary>
	public float HEIGHT;

	public static CTAction Get(float distance, float height)
	{
		CTAction action = mPool.Count > 0 ? mPool.Pop() : new CTAction();
		action.DISTANCE = distance;
		action.HEIGHT = height;
		return action;
	}

	/// <summary>
	/// Gives the action back to the pool once it is used.
	/// </summary>
	public void Release()
	{
		mPool.Push(this);
	}
}
