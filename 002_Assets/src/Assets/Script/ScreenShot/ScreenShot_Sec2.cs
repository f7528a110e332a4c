/*
 * Result section. It shows the localized message chosen by the controller through a typewriter
 * label and plays its intro and then loop animation. On exit it either returns to the share
 * section after a failed upload or finishes the whole flow.
 */
using System.Collections;
using UnityEngine;

public class ScreenShot_Sec2 : MonoBehaviour
{
	public GameObject iconCancelGo;
	public TypewriterEffectSys labelScSho;

	private ScreenShotController controller;
	
	private bool bUploadError;
	
	private void Start()
	{
		// Makes sure the cancel icon sends its click to OnClickCancel on this object.
		UIButtonMessage msg = this.iconCancelGo.GetComponent<UIButtonMessage>();
		if (msg == null)
		{
			msg = this.iconCancelGo.AddComponent<UIButtonMessage>();
		}
		msg.target = gameObject;
		msg.functionName = "OnClickCancel";
	}

	public void Init(ScreenShotController ctrler, string localizeKey, bool _bUploadError)
	{
		this.controller = ctrler;
		
		// Stored so the exit decision matches the outcome that opened this section, even if the
		// controller's field changes later.
		this.bUploadError = _bUploadError;
		
		string localized = Localization.instance.Get(localizeKey);
		this.labelScSho.SetText(localized);

		this.ButtonEnabled(true);
		
		ActiveAnimation actAnim = this.GetComponent<ActiveAnimation>();
		if (actAnim != null)
		{
			Destroy(actAnim);
		}
		
		base.animation.enabled = true;
		
		base.animation.Play("ScSho_3In");
		base.StartCoroutine(this.WaitIn());
	}
	
	private IEnumerator WaitIn()
	{
		while (base.animation.isPlaying)
		{
			yield return null;
		}

		base.animation.Play("ScSho_3Loop");
	}

	private void OnClickCancel()
	{
		SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
		
		// Only the buttons are disabled here; leaving happens in OutAnimationFinished.
		this.ButtonEnabled(false);
	}
	
	private void OutAnimationFinished()
	{
		// After a failed upload the user may retry from the share section; otherwise the
		// screenshot UI closes.
		if (this.bUploadError)
		{
			this.controller.ReturnUploadSec();
		}
		else
		{
			this.controller.Finish();
		}
	}

	private void ButtonEnabled(bool flag)
	{
		Collider[] bc = this.gameObject.GetComponentsInChildren<Collider>();
		foreach(Collider c in bc)
		{
			c.enabled = flag;
		}
	}
}
