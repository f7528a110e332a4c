/*
 * Capture section. It wires its back and capture buttons to handlers on itself and plays the intro
 * and then the loop animation on each Init. A capture press is forwarded to the controller.
 * Buttons are switched off as soon as one is pressed, so a second press cannot fire before the
 * section changes.
 */
using System.Collections;
using UnityEngine;

public class ScreenShot_Sec0 : MonoBehaviour
{
	public GameObject iconBackGo;
	public GameObject iconScShoGo;
	
	private ScreenShotController controller;
	
	private void Start()
	{
		// Adds a UIButtonMessage when the button lacks one, then routes its click to this object's
		// handler by name.
		UIButtonMessage msg1 = this.iconBackGo.GetComponent<UIButtonMessage>();
		if (msg1 == null)
		{
			msg1 = this.iconBackGo.AddComponent<UIButtonMessage>();
		}
		msg1.target = gameObject;
		msg1.functionName = "OnClickBack";

		UIButtonMessage msg2 = this.iconScShoGo.GetComponent<UIButtonMessage>();
		if (msg2 == null)
		{
			msg2 = this.iconScShoGo.AddComponent<UIButtonMessage>();
		}
		msg2.target = gameObject;
		msg2.functionName = "OnClickCapture";
	}

	public void Init(ScreenShotController ctrler)
	{
		this.controller = ctrler;
		
		this.ButtonEnabled(true);
		
		// Removes any ActiveAnimation component before the clips are played directly on the
		// Animation component.
		ActiveAnimation actAnim = this.GetComponent<ActiveAnimation>();
		if (actAnim != null)
		{
			Destroy(actAnim);
		}
		
		this.iconBackGo.SetActive(true);
		
		base.animation.enabled = true;
		
		base.animation.Play("ScSho_1In");
		base.StartCoroutine(this.WaitIn());
	}
	
	private IEnumerator WaitIn()
	{
		// Waits for the intro clip to end, then switches to the looping clip.
		while (base.animation.isPlaying)
		{
			yield return null;
		}

		base.animation.Play("ScSho_1Loop");
	}
	
	private void OnClickBack()
	{
		SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
		
		this.ButtonEnabled(false);
	}
	
	private void OnClickCapture()
	{
		this.ButtonEnabled(false);
		// The back icon is hidden too, and the controller hides the whole section before
		// capturing.
		this.iconBackGo.SetActive(false);
		
		controller.Capture();
	}
	
	private void OutAnimationFinished()
	{
		// Ends the whole screenshot flow.
		this.controller.Finish();
	}
	
	private void ButtonEnabled(bool flag)
	{
		// GetComponentsInChildren skips inactive objects, so colliders under hidden children keep
		// their state.
		Collider[] bc = this.gameObject.GetComponentsInChildren<Collider>();
		foreach(Collider c in bc)
		{
			c.enabled = flag;
		}
	}
}
