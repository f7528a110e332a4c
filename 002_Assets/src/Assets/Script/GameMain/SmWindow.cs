/*
 * Plays a speech balloon once: intro animation, typewriter text, a one-second hold, outro
 * animation, then destruction with IsFinished raised. Init must be called before Start runs;
 * otherwise Start returns and nothing plays.
 */
using UnityEngine;
using System.Collections;
using MeldavelMC.Unity;

public class SmWindow : MonoBehaviour
{
	public UISysFontLabel labelSmWindow;
	public TypewriterEffectSys typeEffect;
	public Animation anim;

	public bool IsFinished { get; private set; }
	
	public void Init(string _msg)
	{
		this.msg = _msg;
		this.bInit = true;
	}

	private void Start ()
	{
		if(!this.bInit)
		{
			return;
		}
		
		this.labelSmWindow.Text = string.Empty;
		// The label is cleared first so no old text shows during the intro animation.
		base.StartCoroutine(this.Proc());
	}
	
	private IEnumerator Proc()
	{
		yield return base.StartCoroutine(this.PlayAndWaitAnimation("SmWindow_Balloon_In"));
		yield return base.StartCoroutine(this.PlayAndWaitText());
		yield return new WaitForSeconds(1.0f);
		yield return base.StartCoroutine(this.PlayAndWaitAnimation("SmWindow_Balloon_Out"));

		// Destroy takes effect at the end of the frame, so IsFinished is still set on this
		// component.
		Destroy(this.gameObject);
		this.IsFinished = true;
	}

	/// <summary>
	/// Polls once per frame until the named clip stops playing.
	/// </summary>
	private IEnumerator PlayAndWaitAnimation(string anim_name)
	{
		this.anim.Play(anim_name);
		while (this.anim.IsPlaying(anim_name))
		{
			yield return null;
		}
	}

	private IEnumerator PlayAndWaitText()
	{
		this.typeEffect.SetText(this.msg);
		while (this.typeEffect.isPlaying)
		{
			yield return null;
		}
	}
	
	private string msg;
	private bool bInit;
}
