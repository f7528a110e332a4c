/*
 * Embeds a web page in a native web view, for Japanese-language players only; for other languages
 * Start destroys this object. Play opens the page once, sized to the screen minus the configured
 * margins, stops the background music and listens for messages from the page. A close message
 * fades back to the main game scene, and any message containing "http" is opened in the system
 * browser. Skip restores the exploration music and tears the view down.
 */
using Talrora;
using MeldavelMC.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KawaiiTV : MonoBehaviour
{
	public float margin_left;
	public float margin_right;
	public float margin_top;
	public float margin_bottom;
	public WebViewObject wvParent;
	private WebViewObject webViewObject;
	private bool bEnd;

	private bool bWebOpened;

	void Awake()
	{
		// The web view lives on its own GameObject and stays hidden from Start until Play is
		// pressed.
		this.webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
	}

	void Start()
	{
		if (NCLanguageHelper.GetCurrentLanguage () != NCLanguage.Japanese)
		{
			Destroy(this.gameObject);
		}
		
		webViewObject.SetVisibility(false);
	}

	void OnClickPlay()
	{
		// Guards against a second press opening another session.
		if (this.bWebOpened)
		{
			return;
		}
		this.bWebOpened = true;

		if (SoundPlayer.SharedInstance != null)
		{
			SoundPlayer.SharedInstance.StopBGM();
		}

		// The first argument is a localized connection-error text, and the callback receives
		// strings sent from the page.
		this.webViewObject.Init(
			Localization.instance.Get("CONNECTION_ERROR_000"),
			string.Empty, 
			(string msg) => {
			MCDebug.Log(string.Format("CallFromJS[{0}]", msg ));
			switch(msg)
			{
			case "WebViewClose":
				MCDebug.Log("push webview close button");
				Destroy(this.webViewObject);
				if (Fade.SharedInstance != null)
				{
					Fade.SharedInstance.Out(0.5f, () => {
						TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_GameMain", null);
					});
				}
				break;
			default:
				if(msg.Contains("http"))
				{
					Application.OpenURL(msg);
				}
				break;
			}
		});
		this.webViewObject.LoadURL("http://appinfo.example/tv/playtv.html");
		{
			this.webViewObject.SetVisibility(true);
			this.webViewObject.SetVisibilityButton(false);
			
			UICamera ui_camera_back = UICamera.FindCameraForLayer(0); 
			if (ui_camera_back != null)
			{
				Camera camera_back = ui_camera_back.cachedCamera;
				if (camera_back != null)
				{
					// An inset rectangle is built in UI world units around the screen centre and
					// projected to pixels. The first two values come from its lower-left corner.
					// The last two are the gaps between its upper-right corner and the right and
					// top screen edges, so Screen.width 640 with that corner at x 600 gives 40.
					Vector3 view_pos_left_down = camera_back.WorldToScreenPoint(new Vector3(-MCCameraResizer2D.ScreenSize.x * 0.5f + this.margin_left, -MCCameraResizer2D.ScreenSize.y * 0.5f + this.margin_top, 0));
					Vector3 view_pos_right_top = camera_back.WorldToScreenPoint(new Vector3( MCCameraResizer2D.ScreenSize.x * 0.5f - this.margin_right,  MCCameraResizer2D.ScreenSize.y * 0.5f - this.margin_bottom, 0));
					
					this.webViewObject.SetMargins((int)view_pos_left_down.x, (int)view_pos_left_down.y, (int)(Screen.width - view_pos_right_top.x), (int)(Screen.height - view_pos_right_top.y));
				}
			}
			
			switch(Application.platform) 
			{
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.IPhonePlayer:
			{
				// On these platforms the page gets a window.Unity.call helper that signals the app
				// by briefly inserting an iframe with a unity: URL.
				this.webViewObject.EvaluateJS(@"window.addEventListener('load', function() {"
				                              + "    window.Unity = {"
				                              + "        call:function(msg) {"
				                              + "            var iframe = document.createElement('IFRAME');"
				                              + "            iframe.setAttribute('src', 'unity:' + msg);"
				                              + "            document.documentElement.appendChild(iframe);"
				                              + "            iframe.parentNode.removeChild(iframe);"
				                              + "            iframe = null;"
				                              + "        }"
				                              + "    }"
				                              + "}, false);");
				break;
			}
			}
			
		}
		
		UICamera.allowInput = true;
	}
	
	/// <summary>
	/// Waits one frame and closes the web view. After a half-second fade it stores the current
	/// server time as lastShowNews, saves, and loads the main game scene; without a Fade instance
	/// it only closes the view.
	/// </summary>
	IEnumerator End()
	{
		yield return null;
		Destroy(this.webViewObject);
		if (Fade.SharedInstance != null)
		{
			Fade.SharedInstance.Out(0.5f, () => {
				SaveDataManager.SaveData.lastShowNews = (int)MCSystem.GetUnixTimeServerTime();
				SaveDataManager.Save();
				TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_GameMain", null);
			});
		}
	}

	void OnClickSkip()
	{
		// Restores the exploration music stopped by Play, then removes the web view and this
		// object.
		SoundPlayer.SharedInstance.PlayBGM(SoundPlayer.BGM.Explore);
		Destroy(this.webViewObject);
		Destroy(this.gameObject);
	}
}
