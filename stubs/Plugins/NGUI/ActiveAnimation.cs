// Stand-in for NGUI 2.x ActiveAnimation: plays a legacy Animation in a direction and calls back when it has finished.
using AnimationOrTween;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
	public delegate void OnFinished(ActiveAnimation anim);

	public OnFinished onFinished;
	public GameObject eventReceiver;
	public string callWhenFinished;

	Animation mAnim;
	string mClip;
	Direction mLastDirection = Direction.Toggle;
	bool mNotify;

	/// <summary>Whether the clip (none named: any clip) is still playing.</summary>
	public bool isPlaying
	{
		get
		{
			if (mAnim == null)
			{
				return false;
			}
			return string.IsNullOrEmpty(mClip) ? mAnim.isPlaying : mAnim.IsPlaying(mClip);
		}
	}

	void Update()
	{
		if (isPlaying)
		{
			return;
		}
		enabled = false;
		if (mNotify)
		{
			mNotify = false;
			if (onFinished != null)
			{
				onFinished(this);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void Play(string clipName, Direction playDirection)
	{
		if (mAnim == null)
		{
			return;
		}
		enabled = true;
		if (playDirection == Direction.Toggle)
		{
			playDirection = (mLastDirection != Direction.Forward) ? Direction.Forward : Direction.Reverse;
		}
		bool noName = string.IsNullOrEmpty(clipName);
		SetDirection(clipName, playDirection);
		if (noName)
		{
			if (!mAnim.isPlaying)
			{
				mAnim.Play();
			}
		}
		else if (!mAnim.IsPlaying(clipName))
		{
			mAnim.Play(clipName);
		}
		SetDirection(clipName, playDirection);
		mClip = clipName;
		mLastDirection = playDirection;
		mNotify = true;
	}

	void SetDirection(string clipName, Direction playDirection)
	{
		foreach (AnimationState state in mAnim)
		{
			if (string.IsNullOrEmpty(clipName) || state.name == clipName)
			{
				state.speed = Mathf.Abs(state.speed) * (int)playDirection;
				if (playDirection == Direction.Reverse && state.time == 0f)
				{
					state.time = state.length;
				}
				else if (playDirection == Direction.Forward && state.time == state.length)
				{
					state.time = 0f;
				}
			}
		}
	}

	/// <summary>Plays the clip (empty: the default one) of that Animation in that direction; the returned
	/// component calls back (onFinished, eventReceiver.callWhenFinished) when it has finished.</summary>
	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection)
	{
		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null)
		{
			aa = anim.gameObject.AddComponent<ActiveAnimation>();
		}
		aa.mAnim = anim;
		aa.eventReceiver = null;
		aa.callWhenFinished = null;
		aa.onFinished = null;
		aa.Play(clipName, playDirection);
		return aa;
	}
}
