// Stand-in for UnityEngine.AudioSource (keeps its settings; plays nothing, "plays" for the clip's length on game time).
namespace UnityEngine
{
	/// <summary>A sound player: it keeps what is set and answers isPlaying for the clip's length; no sound is made.</summary>
	public class AudioSource : Behaviour
	{
		float startClock;
		float startOffset;
		bool playing;
		bool paused;
		float pausedTime;

		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public float pitch { get; set; } = 1f;

		public bool loop { get; set; }

		public bool mute { get; set; }

		public bool playOnAwake { get; set; } = true;

		/// <summary>True from Play until the clip's length has passed (a looping source until Stop).</summary>
		public bool isPlaying
		{
			get
			{
				if (!playing || paused)
				{
					return false;
				}
				if (loop && clip != null && clip.length > 0f)
				{
					return true;
				}
				float len = clip != null ? clip.length : 0f;
				if (time >= len)
				{
					playing = false;
				}
				return playing;
			}
		}

		/// <summary>Seconds into the clip.</summary>
		public float time
		{
			get
			{
				if (!playing)
				{
					return 0f;
				}
				if (paused)
				{
					return pausedTime;
				}
				float t = startOffset + (Time.time - startClock) * System.Math.Abs(pitch);
				if (loop && clip != null && clip.length > 0f)
				{
					t %= clip.length;
				}
				return t;
			}
			set
			{
				startOffset = value;
				startClock = Time.time;
				pausedTime = value;
			}
		}

		public void Play()
		{
			playing = clip != null;
			paused = false;
			startOffset = 0f;
			startClock = Time.time;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
		}
	}
}
