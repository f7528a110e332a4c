// Stand-in for UnityEngine.AnimationState (one clip's playback state inside an Animation).
namespace UnityEngine
{
	/// <summary>Playback of one clip: its time runs on game time while enabled.</summary>
	public class AnimationState
	{
		float baseTime;
		float baseClock;
		float stateSpeed = 1f;
		bool stateEnabled;
		int startFrame = -1;
		WrapMode stateWrapMode;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			animation = owner;
			this.clip = clip;
			this.name = name;
			stateWrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
			weight = 1f;
		}

		internal Animation animation { get; }

		public AnimationClip clip { get; }

		public string name { get; set; }

		public float weight { get; set; }

		/// <summary>Seconds of the clip (0 when there is no clip).</summary>
		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public WrapMode wrapMode
		{
			get { return stateWrapMode == WrapMode.Default ? animation.wrapMode : stateWrapMode; }
			set { stateWrapMode = value; }
		}

		public float speed
		{
			get { return stateSpeed; }
			set
			{
				Rebase();
				stateSpeed = value;
			}
		}

		/// <summary>The playback time; it runs on while the state is enabled.</summary>
		public float time
		{
			get
			{
				if (!stateEnabled)
				{
					return baseTime;
				}
				return baseTime + (Time.time - baseClock) * stateSpeed;
			}
			set
			{
				baseTime = value;
				baseClock = Time.time;
			}
		}

		public bool enabled
		{
			get { return stateEnabled; }
			set
			{
				if (stateEnabled == value)
				{
					return;
				}
				Rebase();
				stateEnabled = value;
				if (value)
				{
					startFrame = Time.frameCount;
				}
			}
		}

		/// <summary>Playing while enabled: a clip that wraps plays on; a clip that ends stops after its length; no length: one frame.</summary>
		internal bool IsRunning
		{
			get
			{
				if (!stateEnabled)
				{
					return false;
				}
				if (Time.frameCount == startFrame)
				{
					return true;
				}
				if (length <= 0f)
				{
					return false;
				}
				WrapMode mode = wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
				{
					return true;
				}
				float t = time;
				return stateSpeed >= 0f ? t < length : t > 0f;
			}
		}

		internal void Start(float fromTime)
		{
			stateEnabled = false;
			baseTime = fromTime;
			baseClock = Time.time;
			stateEnabled = true;
			startFrame = Time.frameCount;
		}

		internal void Finish()
		{
			if (stateEnabled && !IsRunning)
			{
				stateEnabled = false;
				baseTime = 0f;
				baseClock = Time.time;
			}
		}

		void Rebase()
		{
			baseTime = time;
			baseClock = Time.time;
		}
	}
}
