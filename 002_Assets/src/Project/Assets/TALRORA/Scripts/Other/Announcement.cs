/*
 * Shows an announcement page in a native web view placed over part of the screen. Awake creates
 * the WebViewObject. InitWithUrl registers the handler for messages from the page, sets the
 * margins from UI-camera coordinates, and loads the URL with language and ID query parameters. On
 * macOS and iOS it also injects a bridge script. Links reported by the page open either the
 * present-code screen or a full-screen web view.
 */
using System;
using MeldavelMC.Unity;
using UnityEngine;

public class Announcement : MonoBehaviour
{
	private WebViewObject webViewObject;

	private bool bEnd;

	private void Awake()
	{
		this.bEnd = false;
		this.webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
	}

	public void InitWithUrl(string url, Title titleObj)
	{
		this.webViewObject.Init(Localization.instance.Get("CONNECTION_ERROR_000"), string.Empty, delegate(string msg)
		{
			MCDebug.Log(string.Format("CallFromJS[{0}]", msg));
			switch (msg)
			{
			case "WebViewClose":
				MCDebug.Log("push webview close button");
				UnityEngine.Object.Destroy(this.webViewObject);
				break;
			default:
				if (!this.webViewObject.IsTouchable)
				{
					return;
				}
				if (msg.Contains("http://"))
				{
					if (msg.Contains("present_code"))
					{
						titleObj.CreatePresentCodeScreen(this.webViewObject);
					}
					else
					{
						Debug.Log("Announcement!!!!!!!!!!");
						UICamera.allowInput = false;
						FullScreenWebView fullScreenWebView = new GameObject("FullScreenWebView").AddComponent<FullScreenWebView>();
						this.webViewObject.enabled = false;
						fullScreenWebView.Init(msg, this.webViewObject);
					}
				}
				break;
			}
		});
		UICamera uiCamera = UICamera.FindCameraForLayer(0);
		if (uiCamera != null)
		{
			Camera cachedCamera = uiCamera.cachedCamera;
			if (cachedCamera != null)
			{
				Vector3 leftBottom;
				// The left edge sits at UI x 200, or 300 on iPhone6Plus. Together with the bottom
				// and the top-right corner it is converted to pixels, and the right and top
				// margins are measured from the screen edges.
				if (iPhoneSettings.generation.ToString().IndexOf("iPhone6Plus") != -1)
				{
					leftBottom = cachedCamera.WorldToScreenPoint(new Vector3(300f, -MCCameraResizer2D.ScreenSize.y * 0.5f, 0f));
				}
				else
				{
					leftBottom = cachedCamera.WorldToScreenPoint(new Vector3(200f, -MCCameraResizer2D.ScreenSize.y * 0.5f, 0f));
				}
				Vector3 rightTop = cachedCamera.WorldToScreenPoint(new Vector3(MCCameraResizer2D.ScreenSize.x * 0.5f, MCCameraResizer2D.ScreenSize.y * 0.5f, 0f));
				this.webViewObject.SetMargins((int)leftBottom.x, (int)leftBottom.y, (int)((float)Screen.width - rightTop.x), (int)((float)Screen.height - rightTop.y));
			}
		}
		this.webViewObject.LoadURL(string.Concat(new object[]
		{
			url,
			"?language_id=",
			(int)NCLanguageHelper.GetCurrentLanguage(),
			"&gid_uuid=",
			FullScreenWebView.CompressString(FullScreenWebView.GetGidUuidString())
		}));
		this.webViewObject.SetVisibility(true);
		this.webViewObject.SetVisibilityButton(false);
		switch (Application.platform)
		{
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.IPhonePlayer:
			// On Apple platforms this defines window.Unity.call, which passes a message by briefly
			// loading an iframe with a unity: URL.
			this.webViewObject.EvaluateJS("window.addEventListener('load', function() {    window.Unity = {        call:function(msg) {            var iframe = document.createElement('IFRAME');            iframe.setAttribute('src', 'unity:' + msg);            document.documentElement.appendChild(iframe);            iframe.parentNode.removeChild(iframe);            iframe = null;        }    }}, false);");
			break;
		}
	}

	/// <summary>
	/// Does nothing if no web view exists.
	/// </summary>
	public void SetWebViewTouchable(bool flag)
	{
		if (this.webViewObject == null)
		{
			return;
		}
		this.webViewObject.SetTouchEnable(flag);
	}
}
