// Stand-in for NGUI 2.x UIButtonPlayAnimation: on a click, plays a clip of its target Animation through ActiveAnimation
// and, when the clip has finished, sends callWhenFinished to eventReceiver.
using AnimationOrTween;
using UnityEngine;

public class UIButtonPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName;
	public GameObject eventReceiver;
	public string callWhenFinished;

	void OnClick()
	{
		if (enabled && target != null)
		{
			ActiveAnimation anim = ActiveAnimation.Play(target, clipName, Direction.Forward);
			anim.eventReceiver = eventReceiver;
			anim.callWhenFinished = callWhenFinished;
		}
	}
}
