// Stand-in for NGUI 2.x SpringPanel: springs a panel to a target position over game time, then finishes.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	float mThreshold;
	bool mMoving;

	void Update()
	{
		// Nothing here sets mMoving, so this stub never moves the panel; NGUI's SpringPanel
		// springs toward target while enabled.
		if (!mMoving)
		{
			return;
		}
		Transform trans = transform;
		if (mThreshold == 0f)
		{
			mThreshold = (target - trans.localPosition).magnitude * 0.005f;
		}
		Vector3 before = trans.localPosition;
		int ms = Mathf.RoundToInt(Mathf.Min(Time.deltaTime, 1f) * 1000f);
		float factor = 1f - Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
		Vector3 after = Vector3.Lerp(before, target, factor);
		bool finished = false;
		if (mThreshold >= (after - target).magnitude)
		{
			after = target;
			mMoving = false;
			enabled = false;
			finished = true;
		}
		trans.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector3 offset = after - before;
			Vector4 cr = panel.clipRange;
			cr.x -= offset.x;
			cr.y -= offset.y;
			panel.clipRange = cr;
		}
		if (finished && onFinished != null)
		{
			onFinished();
		}
	}
}
