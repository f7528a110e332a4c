using System.Collections;
using UnityEngine;

public class ScreenShot_Sec1 : MonoBehaviour
{
	public UISprite spriteLine;
	private ScreenShotController controller;
	
	private bool bCancel;
	
	public void Init(ScreenShotController ctrler)
	{
		this.controller = ctrler;
		
		this.bCancel = false;
		
		this.ButtonEnabled(true);
		
		if (!SysDevice.CanOpenURL("line://msg/image/") && this.spriteLine != null)
		{
			this.spriteLine.spriteName = "Icon_Line_Dis";
		}
		
		ActiveAnimation actAnim = this.GetComponent<ActiveAnimation>();
		if (actAnim != null)
		{
			Destroy(actAnim);
		}
		
		base.animation.enabled = true;
		
		base.animation.Play("ScSho_2In");
		base.StartCoroutine(this.WaitIn());
	}
	
	private IEnumerator WaitIn()
	{
		while (base.animation.isPlaying)
		{
			yield return null;
		}

		base.animation.Play("ScSho_2Loop");
	}
	
	private void OnClickCancel()
	{
		this.ButtonEnabled(false);
		// The cancel is acted on only later, in OutAnimationFinished.
		this.bCancel = true;
	}
	
	private void OnClickFacebook()
	{
		this.ButtonEnabled(false);
		
		controller.UploadFacebook();
	}
	
	private void OnClickTwitter()
	{
		this.ButtonEnabled(false);
		
		controller.UploadTwitter();
	}
	
	private void OnClickLine()
	{
		// The same URL check as in Init makes the disabled icon ignore presses.
		if (!SysDevice.CanOpenURL("line://msg/image/"))
		{
			return;
		}

		this.ButtonEnabled(false);

		controller.UploadLine();
	}
	
	private void OutAnimationFinished()
	{
		// True returns the user to take another shot; otherwise the controller shows its cancel
		// message in section 2.
		if (this.bCancel)
		{
			this.controller.ReturnCapSec();
		}
		else
		{
			this.controller.Cancel();
		}
	}
	
	private void ButtonEnabled(bool flag)
	{
		// Disabling every active child collider blocks double presses while a share is running.
		Collider[] bc = this.gameObject.GetComponentsInChildren<Collider>();
		foreach(Collider c in bc)
		{
			c.enabled = flag;
		}
	}
}
