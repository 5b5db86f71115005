/// <summary>
/// A stopwatch over engine time (Time.time, scaled) or real time (Time.realtimeSinceStartup).
/// Time is the seconds since the start or the last ReStart, paused spans excluded; 0 before any
/// start. Not serialized: a copied object keeps the clock its own field initializer made.
/// </summary>
public class CCTimeSource
{
	public enum TimeType
	{
		RealTime,
		EngineTime
	}

	private TimeType type;

	private bool started = false;
	private bool paused = false;
	// Clock reading at the start, moved forward by every paused span.
	private float startTime = 0.0f;
	private float pausedTime = 0.0f;

	public CCTimeSource(TimeType type) : this(type, false)
	{
	}

	public CCTimeSource(TimeType type, bool startNow)
	{
		this.type = type;
		if (startNow)
			ReStart();
	}

	private float Now
	{
		get
		{
			if (type == TimeType.RealTime)
				return UnityEngine.Time.realtimeSinceStartup;
			return UnityEngine.Time.time;
		}
	}

	public float Time
	{
		get
		{
			if (!started)
				return 0.0f;
			if (paused)
				return pausedTime - startTime;
			return Now - startTime;
		}
	}

	public void ReStart()
	{
		started = true;
		paused = false;
		startTime = Now;
	}

	public void Pause()
	{
		if (started && !paused)
		{
			paused = true;
			pausedTime = Now;
		}
	}

	public void Resume()
	{
		if (paused)
		{
			paused = false;
			startTime += Now - pausedTime;
		}
	}
}
