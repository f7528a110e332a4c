// Stand-in for UnityEngine.Animation (legacy animation component: plays clips on game time, draws nothing).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Legacy animation player. A clip plays for its length (no clip or a blank one: one frame).</summary>
	public class Animation : Behaviour, IEnumerable
	{
		/// <summary>The clips held and their names (what Instantiate copies); the states are this instance's own.</summary>
		List<AnimationClip> heldClips = new List<AnimationClip>();
		List<string> heldNames = new List<string>();
		readonly List<AnimationState> states = new List<AnimationState>();
		AnimationClip defaultClip;

		public WrapMode wrapMode { get; set; }

		/// <summary>True while any state plays.</summary>
		public bool isPlaying
		{
			get
			{
				HoldStates();
				bool playing = false;
				foreach (AnimationState s in states)
				{
					s.Finish();
					playing |= s.IsRunning;
				}
				return playing;
			}
		}

		/// <summary>The state of that name; a name not known yet gets a blank state, as the prefab would have held it.</summary>
		public AnimationState this[string name]
		{
			get { return Find(name) ?? AddState(null, name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
			{
				Debug.LogError("Animation.AddClip: the clip is null");
				return;
			}
			RemoveClip(newName);
			heldClips.Add(clip);
			heldNames.Add(newName);
			AddState(clip, newName);
		}

		public void RemoveClip(string clipName)
		{
			for (int i = heldNames.Count - 1; i >= 0; i--)
			{
				if (heldNames[i] == clipName)
				{
					heldNames.RemoveAt(i);
					heldClips.RemoveAt(i);
				}
			}
			states.RemoveAll(s => s.name == clipName);
		}

		/// <summary>Plays the default clip.</summary>
		public bool Play()
		{
			return Play(defaultClip != null ? defaultClip.name : "");
		}

		/// <summary>Plays that state from its start and stops the others.</summary>
		public bool Play(string animation)
		{
			AnimationState target = this[animation];
			foreach (AnimationState s in states)
			{
				if (s != target)
				{
					s.enabled = false;
				}
			}
			target.weight = 1f;
			target.Start(target.speed < 0f ? target.length : 0f);
			return true;
		}

		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = this[animation];
			s.weight = targetWeight;
			if (!s.IsRunning)
			{
				s.Start(s.speed < 0f ? s.length : 0f);
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			if (s == null)
			{
				return false;
			}
			s.Finish();
			return s.IsRunning;
		}

		public void Stop()
		{
			foreach (AnimationState s in states)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public IEnumerator GetEnumerator()
		{
			HoldStates();
			return new List<AnimationState>(states).GetEnumerator();
		}

		AnimationState Find(string name)
		{
			HoldStates();
			foreach (AnimationState s in states)
			{
				if (s.name == name)
				{
					return s;
				}
			}
			return null;
		}

		/// <summary>Gives every held clip its state (a copy made by Instantiate starts with none).</summary>
		void HoldStates()
		{
			for (int i = 0; i < heldClips.Count; i++)
			{
				bool known = false;
				foreach (AnimationState s in states)
				{
					known |= s.name == heldNames[i];
				}
				if (!known)
				{
					AddState(heldClips[i], heldNames[i]);
				}
			}
		}

		AnimationState AddState(AnimationClip clip, string name)
		{
			AnimationState s = new AnimationState(this, clip, name ?? "");
			states.Add(s);
			return s;
		}
	}
}
