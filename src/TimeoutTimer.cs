/*
 * One shared timer on unscaled real time: Reset starts it, and IsTimeout becomes true once the
 * elapsed time strictly exceeds the duration.
 */
using UnityEngine;



public static class TimeoutTimer {
	
	static float timeoutDuration;
	static float startedTime = 0;
	public static void Reset(float duration)
	{
		startedTime = Time.realtimeSinceStartup;
		timeoutDuration = duration;
	}
	public static float  ElapsedTime
	{
		get{ return Time.realtimeSinceStartup - startedTime;}
	}
	public static bool IsTimeout
	{get{ return ElapsedTime > timeoutDuration;}}
}
