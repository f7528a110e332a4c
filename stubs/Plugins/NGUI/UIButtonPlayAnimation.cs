// Stand-in for NGUI 2.x UIButtonPlayAnimation (and its AnimationOrTween.Trigger): on a click, plays a clip of its target
// Animation through ActiveAnimation and, when the clip has finished, sends callWhenFinished to eventReceiver.
using AnimationOrTween;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Trigger
	{
		OnClick,
	}
}

public class UIButtonPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName;
	public Trigger trigger = Trigger.OnClick;
	public GameObject eventReceiver;
	public string callWhenFinished;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick && target != null)
		{
			ActiveAnimation anim = ActiveAnimation.Play(target, clipName, Direction.Forward);
			anim.eventReceiver = eventReceiver;
			anim.callWhenFinished = callWhenFinished;
		}
	}
}
