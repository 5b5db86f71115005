// Stand-in for Unity's ParticleSystem: whether it plays and emits, and how long its particles
// live on after it stops. Nothing is drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		public bool loop = true;
		public float duration = 1f;
		public float startLifetime = 1f;
		public bool enableEmission = true;

		[System.NonSerialized] bool playing;
		[System.NonSerialized] float playTime;
		[System.NonSerialized] float aliveFor;

		public bool isPlaying { get { return playing; } }

		internal override void EngineAwake()
		{
			if (playOnAwake)
				Play(false);
		}

		internal override void EngineTick(float realDelta)
		{
			float dt = realDelta * Time.timeScale;
			if (playing)
			{
				playTime += dt;
				if (!loop && playTime >= duration)
					Stop(false);
			}
			else if (aliveFor > 0f)
			{
				aliveFor -= dt;
			}
		}

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			playing = true;
			playTime = 0f;
			if (withChildren)
			{
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
				{
					if (child != this)
						child.Play(false);
				}
			}
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			// No particles are simulated: a playing system that stops stays alive for one
			// startLifetime, while Unity's IsAlive goes by the particles it actually has.
			if (playing)
				aliveFor = startLifetime;
			playing = false;
			if (withChildren)
			{
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
				{
					if (child != this)
						child.Stop(false);
				}
			}
		}

		public bool IsAlive() { return IsAlive(true); }

		public bool IsAlive(bool withChildren)
		{
			if (playing || aliveFor > 0f)
				return true;
			if (withChildren)
			{
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
				{
					if (child != this && child.IsAlive(false))
						return true;
				}
			}
			return false;
		}
	}
}
