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

		public float startDelay { get; set; }

		public float playbackSpeed { get; set; } = 1f;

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

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
		}
	}
}
