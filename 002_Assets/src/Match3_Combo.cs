/*
 * Shows a combo number, plays its animation once, then destroys its object.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// コンボ数の表示: 消えた場所に出て、アニメーションが終わったら消える
/// </summary>
public class Match3_Combo : MonoBehaviour
{
	public UILabel labelCombo = null;
	public Animation anim = null;

	public void Init(int combo)
	{
		labelCombo.text = combo.ToString();
	}

	private IEnumerator Start()
	{
		// Once lets isPlaying turn false, so the wait below ends.
		anim.wrapMode = WrapMode.Once;
		anim.Play();
		while (anim.isPlaying)
		{
			yield return null;
		}
		Destroy(gameObject);
	}
}
