using UnityEngine;

/// <summary>
/// Frame time unaffected by Time.timeScale; ticked once a frame by GameSystem.
/// </summary>
public static class NonScaledTime
{
	private static float lastRealTime = -1.0f;

	/// <summary>
	/// Real seconds between the last two ticks; 0 before the second tick.
	/// </summary>
	public static float deltaTime { get; private set; }

	public static void Update()
	{
		float now = Time.realtimeSinceStartup;
		// A clock that went back (an engine reset) restarts the count.
		deltaTime = (lastRealTime < 0.0f || now < lastRealTime) ? 0.0f : now - lastRealTime;
		lastRealTime = now;
	}
}
