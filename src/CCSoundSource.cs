using UnityEngine;

/// <summary>
/// One pooled AudioSource of CCSound. A source is free while its clip is null. Fades and smooth
/// volume run in real time through Update, which CCSound calls while the source is Playing.
/// </summary>
public class CCSoundSource
{
	public GameObject gameObject;
	public AudioSource audioSource;
	public CCSoundClip clip;
	public bool paused = false;
	public int handle = -1;
	public float allocatedTime;
	public CCSoundGroup group;
	public CCSoundVolumeGroup volumeGroup;
	/// <summary>
	/// Per-source volume and pitch; they reach the AudioSource through UpdateVolume/UpdatePitch.
	/// </summary>
	public float volume = 1.0f;
	public float pitch = 1.0f;

	private float lastUpdateTime;

	/// <summary>
	/// A volume factor that goes from its value to a target over a duration, after a delay.
	/// </summary>
	private class Ramp
	{
		public float value = 1.0f;
		public bool running = false;
		private float from, to, delay, duration, time;

		public void Begin(float target, float rampDuration, float rampDelay)
		{
			running = true;
			from = value;
			to = target;
			duration = rampDuration;
			delay = rampDelay;
			time = 0.0f;
		}

		public void Set(float target)
		{
			running = false;
			value = target;
		}

		/// <summary>
		/// Advances by dt: 0 until the delay has passed, then rising to the target over the duration.
		/// </summary>
		public void Step(float dt)
		{
			time += dt;
			float t = 1.0f;
			if (time < delay)
				t = 0.0f;
			else if (duration > 0.0f)
				t = Mathf.Clamp01((time - delay) / duration);
			value = Mathf.Lerp(from, to, t);
			if (t >= 1.0f)
				running = false;
		}
	}

	// Fade in or out, and the smooth volume.
	private Ramp fade = new Ramp();
	private bool stopAfterFade = false;
	private Ramp smooth = new Ramp();

	/// <summary>
	/// True from Play (its start delay and a fade-out included) until the sound ends or is stopped;
	/// false while paused.
	/// </summary>
	public bool Playing
	{
		get { return !paused && audioSource.isPlaying; }
	}

	public bool Loop
	{
		get { return audioSource.loop; }
		set { audioSource.loop = value; }
	}

	public float Volume
	{
		get { return volume; }
		set { volume = value; }
	}

	public float Pitch
	{
		get { return pitch; }
		set { pitch = value; }
	}

	public void Play(float delay, float fadeInDuration, float fadeInDelay)
	{
		// Assigning the clip must keep the start time CCSound has just set.
		float time = audioSource.time;
		audioSource.clip = clip.audioClip;
		audioSource.time = time;

		float startDelay = clip.delay + delay;

		paused = false;
		smooth.Set(1.0f);
		stopAfterFade = false;

		if (fadeInDuration > 0.0f)
		{
			// The fade-in begins once the sound has started.
			fade.Set(0.0f);
			fade.Begin(1.0f, fadeInDuration, startDelay + fadeInDelay);
		}
		else
		{
			fade.Set(1.0f);
		}

		UpdateVolume();
		UpdatePitch();

		lastUpdateTime = Time.realtimeSinceStartup;
		audioSource.PlayDelayed(startDelay);
	}

	public void Stop(float fadeOutDuration, float fadeOutDelay)
	{
		if (fadeOutDuration <= 0.0f && fadeOutDelay <= 0.0f)
		{
			StopNow();
			return;
		}

		fade.Begin(0.0f, fadeOutDuration, fadeOutDelay);
		stopAfterFade = true;
	}

	public void Pause()
	{
		audioSource.Pause();
		paused = true;
	}

	public void Resume()
	{
		audioSource.UnPause();
		paused = false;
		lastUpdateTime = Time.realtimeSinceStartup;
	}

	public void UpdateVolume()
	{
		CCSound sound = CCSound.Instance;

		float v = sound.masterMute ? 0.0f : sound.masterVolume;
		if (group != null)
			v *= group.DerivedVolume;
		if (volumeGroup != null)
			v *= volumeGroup.DerivedVolume;
		v *= clip.DataVolume * volume * fade.value * smooth.value;

		audioSource.volume = v;
	}

	public void UpdatePitch()
	{
		CCSound sound = CCSound.Instance;

		float p = sound.masterPitch;
		if (group != null)
			p *= group.DerivedPitch;
		p *= clip.DataPitch * pitch;

		audioSource.pitch = p;
	}

	public void SetSmoothVolume(float targetVolume, float duration, float delay)
	{
		if (duration <= 0.0f && delay <= 0.0f)
		{
			smooth.Set(targetVolume);
			UpdateVolume();
			return;
		}

		smooth.Begin(targetVolume, duration, delay);
	}

	/// <summary>
	/// Ends the ramp and plays at the source's own volume again.
	/// </summary>
	public void ClearSmoothVolume()
	{
		smooth.Set(1.0f);
		UpdateVolume();
	}

	public void Update()
	{
		float now = Time.realtimeSinceStartup;
		float dt = now - lastUpdateTime;
		lastUpdateTime = now;

		bool changed = fade.running || smooth.running;

		if (fade.running)
		{
			fade.Step(dt);
			if (!fade.running && stopAfterFade)
			{
				StopNow();
				return;
			}
		}

		if (smooth.running)
			smooth.Step(dt);

		if (changed)
			UpdateVolume();
	}

	private void StopNow()
	{
		fade.running = false;
		stopAfterFade = false;
		smooth.running = false;
		paused = false;
		audioSource.Stop();
	}
}
