// Stand-in for UnityEngine.ParticleSystem (keeps its settings; "plays" for its duration on game time; draws nothing).
namespace UnityEngine
{
	/// <summary>A particle effect: Play runs it for its duration (a looping one until Stop); no particles are made.</summary>
	public class ParticleSystem : Component
	{
		float startClock;
		bool playing;
		bool paused;
		float pausedTime;

		public float duration { get; set; } = 5f;

		public bool loop { get; set; }

		public bool playOnAwake { get; set; } = true;

		public float startDelay { get; set; }

		public float playbackSpeed { get; set; } = 1f;

		public Color startColor { get; set; } = Color.white;

		public bool enableEmission { get; set; } = true;

		public int particleCount
		{
			get { return 0; }
		}

		/// <summary>Seconds since Play (paused: frozen).</summary>
		public float time
		{
			get
			{
				if (!playing)
				{
					return 0f;
				}
				return paused ? pausedTime : (Time.time - startClock) * playbackSpeed;
			}
		}

		public bool isPlaying
		{
			get
			{
				if (!playing || paused)
				{
					return false;
				}
				if (!loop && time >= startDelay + duration)
				{
					playing = false;
				}
				return playing;
			}
		}

		public bool isPaused
		{
			get { return playing && paused; }
		}

		public bool isStopped
		{
			get { return !isPlaying && !isPaused; }
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				if (p.paused)
				{
					p.paused = false;
					p.startClock = Time.time - p.pausedTime / (p.playbackSpeed != 0f ? p.playbackSpeed : 1f);
				}
				else if (!p.isPlaying)
				{
					p.playing = true;
					p.startClock = Time.time;
				}
			}
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				p.playing = false;
				p.paused = false;
			}
		}

		public void Pause()
		{
			Pause(true);
		}

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				if (p.playing && !p.paused)
				{
					p.pausedTime = p.time;
					p.paused = true;
				}
			}
		}

		public void Clear()
		{
		}

		public void Clear(bool withChildren)
		{
		}

		public void Emit(int count)
		{
		}

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
		}
	}
}
