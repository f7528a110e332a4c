// Stand-in for NGUI 2.x UISlider: a slider's value from 0 to 1 (nothing is drawn).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
