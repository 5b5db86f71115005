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

	// Fade in or out: fade goes from fadeFrom to fadeTo over fadeDuration after fadeDelay.
	private float fade = 1.0f;
	private bool fading = false;
	private bool stopAfterFade = false;
	private float fadeFrom, fadeTo, fadeDelay, fadeDuration, fadeTime;

	// Smooth volume: a factor going from smoothFrom to smoothTo over smoothDuration after smoothDelay.
	private float smooth = 1.0f;
	private bool smoothing = false;
	private float smoothFrom, smoothTo, smoothDelay, smoothDuration, smoothTime;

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
		smooth = 1.0f;
		smoothing = false;
		stopAfterFade = false;

		if (fadeInDuration > 0.0f)
		{
			// The fade-in begins once the sound has started.
			fade = 0.0f;
			StartFade(1.0f, fadeInDuration, startDelay + fadeInDelay);
		}
		else
		{
			fade = 1.0f;
			fading = false;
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

		StartFade(0.0f, fadeOutDuration, fadeOutDelay);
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
		CCSound sound = SingletonMonoBehaviour<CCSound>.Instance;

		float v = sound.masterMute ? 0.0f : sound.masterVolume;
		if (group != null)
			v *= group.DerivedVolume;
		if (volumeGroup != null)
			v *= volumeGroup.DerivedVolume;
		v *= clip.DataVolume * volume * fade * smooth;

		audioSource.volume = v;
	}

	public void UpdatePitch()
	{
		CCSound sound = SingletonMonoBehaviour<CCSound>.Instance;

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
			smoothing = false;
			smooth = targetVolume;
			UpdateVolume();
			return;
		}

		smoothing = true;
		smoothFrom = smooth;
		smoothTo = targetVolume;
		smoothDelay = delay;
		smoothDuration = duration;
		smoothTime = 0.0f;
	}

	/// <summary>
	/// Ends the ramp and plays at the source's own volume again.
	/// </summary>
	public void ClearSmoothVolume()
	{
		smoothing = false;
		smooth = 1.0f;
		UpdateVolume();
	}

	public void Update()
	{
		float now = Time.realtimeSinceStartup;
		float dt = now - lastUpdateTime;
		lastUpdateTime = now;

		bool changed = false;

		if (fading)
		{
			fadeTime += dt;
			float t = Progress(fadeTime, fadeDelay, fadeDuration);
			fade = Mathf.Lerp(fadeFrom, fadeTo, t);
			changed = true;

			if (t >= 1.0f)
			{
				fading = false;
				if (stopAfterFade)
				{
					StopNow();
					return;
				}
			}
		}

		if (smoothing)
		{
			smoothTime += dt;
			float t = Progress(smoothTime, smoothDelay, smoothDuration);
			smooth = Mathf.Lerp(smoothFrom, smoothTo, t);
			changed = true;

			if (t >= 1.0f)
				smoothing = false;
		}

		if (changed)
			UpdateVolume();
	}

	private void StartFade(float to, float duration, float delay)
	{
		fading = true;
		fadeFrom = fade;
		fadeTo = to;
		fadeDuration = duration;
		fadeDelay = delay;
		fadeTime = 0.0f;
	}

	private void StopNow()
	{
		fading = false;
		stopAfterFade = false;
		smoothing = false;
		paused = false;
		audioSource.Stop();
	}

	/// <summary>
	/// 0 until delay has passed, then rising to 1 over duration.
	/// </summary>
	private static float Progress(float time, float delay, float duration)
	{
		if (time < delay)
			return 0.0f;
		if (duration <= 0.0f)
			return 1.0f;
		return Mathf.Clamp01((time - delay) / duration);
	}
}
