/*
 * Runs a three-section screenshot flow: section 0 takes the shot, section 1 offers sharing and
 * section 2 shows a result message. Each Init method activates only its own section and hands it
 * this controller, which the sections call back to move on. Share outcomes are kept in localizeKey
 * and bUploadError, so section 2 can show the message and decide whether to return to section 1 or
 * finish.
 */
using Talrora;
using System;
using System.Collections;
using UnityEngine;

public class ScreenShotController : MonoBehaviour
{
	public GameObject sec0;
	public GameObject sec1;
	public GameObject sec2;
	
	public AudioClip seCamera;
	
	public GameObject snsPostConfilmPrefab;
	
	/// <summary>
	/// Message key for section 2: PHOTO_001 after a successful post, PHOTO_002 after a failed one,
	/// and PHOTO_003 after a cancel.
	/// </summary>
	private string localizeKey;
	
	/// <summary>
	/// Only the share dialogs set this; a cancel leaves its previous value in place.
	/// </summary>
	private bool bUploadError;
	
	private void Start()
	{
		this.bUploadError = false;
		this.InitSec0();
	}

	private void InitSec0()
	{
		this.sec0.SetActive(true);
		this.sec1.SetActive(false);
		this.sec2.SetActive(false);
		
		ScreenShot_Sec0 sc0 = this.sec0.GetComponent<ScreenShot_Sec0>();
		sc0.Init(this);
	}

	private void InitSec1()
	{
		this.sec0.SetActive(false);
		this.sec1.SetActive(true);
		this.sec2.SetActive(false);
		
		ScreenShot_Sec1 sc1 = this.sec1.GetComponent<ScreenShot_Sec1>();
		sc1.Init(this);
	}

	private void InitSec2()
	{
		this.sec0.SetActive(false);
		this.sec1.SetActive(false);
		this.sec2.SetActive(true);
		
		ScreenShot_Sec2 sc2 = this.sec2.GetComponent<ScreenShot_Sec2>();
		sc2.Init(this, this.localizeKey, this.bUploadError);
	}

	public void Capture()
	{
		// Hides section 0 so its buttons are not in the picture.
		this.sec0.SetActive(false);
		
		base.StartCoroutine(Cap());
	}

	private IEnumerator Cap()
	{
		// The short waits let a frame without section 0 render before capturing. They also let the
		// capture, which is taken at the end of a frame, finish before the white flash covers the
		// screen.
		yield return new WaitForSeconds(0.01f);

		Application.CaptureScreenshot("ss.png");
		yield return new WaitForSeconds(0.01f);
		
		// A zero-length fade to white followed by a one-second fade back makes the camera flash.
		// Each wait polls its completion callback.
		Fade.SharedInstance.color = Color.white;
		bool bFadeFinished = false;
		Fade.SharedInstance.Out(0, () => {
			bFadeFinished = true;
		});
		while (!bFadeFinished)
		{
			yield return null;
		}

		NGUITools.PlaySound(seCamera, 1f, 1f);
		
		bFadeFinished = false;
		Fade.SharedInstance.In(1f, () => {
			bFadeFinished = true;
		});
		while (!bFadeFinished)
		{
			yield return null;
		}

		// On devices, the relative capture name lands under persistentDataPath, which is the path
		// saved here and shared later.
		PhotoAlbumPlugin.SaveFromPath(Application.persistentDataPath + "/ss.png");
		
		// Switches the fade colour back to black after the white flash.
		Fade.SharedInstance.color = Color.black;
		
		InitSec1();
	}

	public void UploadFacebook()
	{
		GameObject confilmObj = UnityEngine.Object.Instantiate(this.snsPostConfilmPrefab) as GameObject;
		
		SnsContributionDialog confilmCtrl = confilmObj.GetComponent<SnsContributionDialog>();
		// On success the upload count rises, and either way section 2 opens; after a failure it
		// later returns to section 1. The cancel callback re-enables UI input and shows the cancel
		// message instead.
		confilmCtrl.Init(SnsContributionDialog.SnsType.FacebookWithImage, (bool dialogError) => 
		{
			if (!dialogError)
			{				
				SaveDataManager.SaveData.pictureUploadCount++;
			}
			
			this.bUploadError = dialogError ? true : false;
			this.localizeKey = dialogError ? "PHOTO_002" : "PHOTO_001";
			
			this.InitSec2();
		}, 
		() => 
		{
			UICamera.allowInput = true;
			this.Cancel();
		},
		string.Format(Localization.instance.Get("INVITE_SS_FB"), GameDataManager.PlayerInfo.player_name),
		Application.persistentDataPath + "/ss.png");
	}
	
	public void UploadTwitter()
	{
		GameObject confilmObj = UnityEngine.Object.Instantiate(this.snsPostConfilmPrefab) as GameObject;
		
		SnsContributionDialog confilmCtrl = confilmObj.GetComponent<SnsContributionDialog>();
		// Same flow as the Facebook share, with the Twitter dialog type and invite text.
		confilmCtrl.Init(SnsContributionDialog.SnsType.TwitterWithImage, (bool dialogError) => 
		{
			if (!dialogError)
			{
				SaveDataManager.SaveData.pictureUploadCount++;
			}
			
			this.bUploadError = dialogError ? true : false;
			this.localizeKey = dialogError ? "PHOTO_002" : "PHOTO_001";
			
			InitSec2();
		}, 
		() => 
		{
			UICamera.allowInput = true;
			this.Cancel();
		},
		string.Format(Localization.instance.Get("INVITE_SS_TW"), GameDataManager.PlayerInfo.player_name),
		Application.persistentDataPath + "/ss.png");
	}
	
	public void UploadLine()
	{
		// After OK it counts the upload, sends the image and finishes immediately, without passing
		// through section 2.
		PopUpWindowFactory.CreateOkLocalize("SNS_LINE_000", () => {
			SaveDataManager.SaveData.pictureUploadCount++;

			Line.SendImage(Application.persistentDataPath + "/ss.png");
			UICamera.allowInput = true;
			this.Finish();
		}, false);
	}

	public void Cancel()
	{
		this.localizeKey = "PHOTO_003";
		
		InitSec2();
	}

	public void Finish()
	{
		// Returns to the main menu and removes the whole screenshot UI.
		MainMenuController.ReturnMainMenu();
		
		Destroy(gameObject);
	}
	
	public void ReturnCapSec()
	{
		this.InitSec0();
	}
	
	public void ReturnUploadSec()
	{
		this.InitSec1();
	}
}
