using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 画面フェード (Out: 画面を color で覆う / In: 覆いを外す)
/// </summary>
public class Fade : MonoBehaviour
{
	public static Fade SharedInstance { get; private set; }

	/// <summary>
	/// フェード色
	/// </summary>
	public Color color = Color.black;

	/// <summary>
	/// 覆いの濃さ (0:透明 / 1:覆っている)
	/// </summary>
	public float Alpha { get; private set; }

	private int latest;

	private void Awake()
	{
		SharedInstance = this;
	}

	/// <summary>
	/// time秒で画面を覆い、終わったら callback
	/// </summary>
	public void Out(float time, Action callback = null)
	{
		StartCoroutine(FadeTo(1f, time, callback, ++latest));
	}

	/// <summary>
	/// time秒で覆いを外し、終わったら callback
	/// </summary>
	public void In(float time, Action callback = null)
	{
		StartCoroutine(FadeTo(0f, time, callback, ++latest));
	}

	/// <summary>
	/// 最後に始めたフェードが濃さを決める (先のフェードも時間が来れば callback を呼ぶ)
	/// </summary>
	private IEnumerator FadeTo(float to, float time, Action callback, int fade)
	{
		float from = Alpha;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			if (fade == latest)
			{
				Alpha = Mathf.Lerp(from, to, t / time);
			}
			yield return null;
		}
		if (fade == latest)
		{
			Alpha = to;
		}
		if (callback != null)
		{
			callback();
		}
	}
}
