// Stand-in for Unity's AudioSource: plays a clip in simulated real time (time advances by
// dt * pitch; a clip that does not loop stops at its length). Each start is logged, so the
// host shows what is heard.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake;

		[System.NonSerialized] float playhead;
		[System.NonSerialized] float delay;
		[System.NonSerialized] bool playing;
		[System.NonSerialized] bool paused;

		public bool isPlaying { get { return playing && !paused; } }

		public float time
		{
			get { return playhead; }
			set { playhead = value; }
		}

		internal override void EngineAwake()
		{
			if (playOnAwake && clip != null)
				Play();
		}

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delaySeconds)
		{
			if (clip == null)
				return;
			if (playing && !paused)
				playhead = 0f;
			playing = true;
			paused = false;
			delay = delaySeconds;
			Debug.Log(string.Format(System.Globalization.CultureInfo.InvariantCulture,
				"[sound] {0} volume {1:0.##} pitch {2:0.##}{3}", clip.name, volume, pitch, delaySeconds > 0f ? " after " + delaySeconds.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + " s" : ""));
		}

		public void Pause()
		{
			if (playing)
				paused = true;
		}

		public void UnPause()
		{
			paused = false;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			playhead = 0f;
		}

		internal override void EngineTick(float realDelta)
		{
			if (!playing || paused)
				return;
			if (delay > 0f)
			{
				delay -= realDelta;
				return;
			}
			playhead += realDelta * pitch;
			if (clip != null && playhead >= clip.length)
			{
				if (loop && clip.length > 0f)
					playhead %= clip.length;
				else
					Stop();
			}
		}
	}
}
