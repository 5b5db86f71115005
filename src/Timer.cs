using UnityEngine;

/// <summary>
/// Accumulates scaled frame time: call Update once a frame.
/// </summary>
public class Timer
{
	private float elapsedTime = 0.0f;
	private float deltaTime = 0.0f;

	public float ElapsedTime
	{
		get { return elapsedTime; }
	}

	/// <summary>
	/// The time added by the last Update.
	/// </summary>
	public float DeltaTime
	{
		get { return deltaTime; }
	}

	public void Reset()
	{
		elapsedTime = 0.0f;
		deltaTime = 0.0f;
	}

	public void Update()
	{
		deltaTime = Time.deltaTime;
		elapsedTime += deltaTime;
	}
}
