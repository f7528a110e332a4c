/*
 * Shows a reward-ad page in an embedded web view inset by the UI margins, and goes back to the
 * main game scene when the page or the return button asks. Awake creates the WebViewObject so
 * Start can initialise it, load the list page and set its margins. On macOS and iOS, Start also
 * injects the script bridge the page uses to send messages. Those messages reach the Init
 * callback, which either closes the view or opens a link outside the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Talrora.Net;
using MeldavelMC.Unity;

/// <summary>
/// 広告情報
/// </summary>
public class Scene_RewardAds : MonoBehaviour
{
	/// <summary>
	/// 左マージン
	/// </summary>
	public float margin_left;
	/// <summary>
	/// 右マージン
	/// </summary>
	public float margin_right;
	/// <summary>
	/// 上マージン
	/// </summary>
	public float margin_top;
	/// <summary>
	/// 下マージン
	/// </summary>
	public float margin_bottom;
	/// <summary>
	/// ロードゲームオブジェクト
	/// </summary>
	public GameObject loadingGo;
	WebViewObject webViewObject;
	bool bEnd;

	static Dictionary<string, int> rewardAdValueList;

	static Dictionary<string, int> clearRewardValueList;
	static System.Action pendingAction;


	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
	}


	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		if(Fade.SharedInstance != null){
			Fade.SharedInstance.In(0.5f);
		}

		webViewObject.Init(
		   Localization.instance.Get("CONNECTION_ERROR_000"),
			string.Empty,
			(msg) => {
				MCDebug.Log(string.Format("CallFromJS[{0}]", msg));
				switch (msg)
				{
					// Webビューを終了する
					case "WebViewClose":
						MCDebug.Log("push webview close button");
						Destroy(this.webViewObject);
						if(Fade.SharedInstance != null){
							Fade.SharedInstance.Out(0.5f, () => {
								TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_GameMain");
							});
						}
						break;
						
					// 外部ブラウザへ遷移する
					default:
						{
							System.Uri uri;
							// Only absolute http or https links go to the system browser; any
							// other message is ignored.
							if (System.Uri.TryCreate(msg, System.UriKind.Absolute, out uri)
								&& (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps)) {
								Application.OpenURL(msg);
							}
						}
						break;
				}
			}
			);
		
		//バナー
		webViewObject.LoadURL("http://adm.example/adlist/?api_key=YOUR_API_KEY&identifier=" + ReqApiBase.CurrentPlayerID + "&device_id=1");

		webViewObject.SetVisibility(true);
		webViewObject.SetVisibilityButton(false);
		
		// カメラのサイズによってマージンを変更する
		UICamera cameraComponent = UICamera.FindCameraForLayer(0);
		if (cameraComponent != null) {
			Camera gameCamera = cameraComponent.cachedCamera;
			if (gameCamera != null) {
				// The world-space corners, inset by the margins, are turned into screen pixels,
				// and each margin passed on is a distance from a screen edge; a right-top x of 600
				// on a 640-pixel-wide screen gives 40 for the third value.
				Vector3 leftBottom = gameCamera.WorldToScreenPoint(new Vector3(-MCCameraResizer2D.ScreenSize.x*0.5f + margin_left, -MCCameraResizer2D.ScreenSize.y*0.5f + margin_top, 0.0f));
				Vector3 rightTop = gameCamera.WorldToScreenPoint(new Vector3(MCCameraResizer2D.ScreenSize.x*0.5f - margin_right, MCCameraResizer2D.ScreenSize.y*0.5f - margin_bottom, 0.0f));
				webViewObject.SetMargins((int)leftBottom.x, (int)leftBottom.y, (int)(Screen.width - rightTop.x), (int)(Screen.height - rightTop.y));
			}
		}

		switch (Application.platform)
		{
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.IPhonePlayer:
			// Defines window.Unity.call, which sends a message by briefly adding an iframe whose
			// src is the message behind a unity: prefix.
			webViewObject.EvaluateJS(@"window.addEventListener('load', function() {"
									+ @"    window.Unity = {"
									+ @"        call:function(msg) {"
									+ @"            var iframe = document.createElement('IFRAME');"
									+ @"            iframe.setAttribute('src', 'unity:' + msg);"
									+ @"            document.documentElement.appendChild(iframe);"
									+ @"            iframe.parentNode.removeChild(iframe);"
									+ @"            iframe = null;"
									+ @"        }"
									+ @"    }"
									+ @"}, false);");
			break;
		}

		UICamera.allowInput = true;
	}


	/// <summary>
	/// Raises the click return event.
	/// </summary>
	void OnClickReturn()
	{
		UICamera.allowInput = false;
		StartCoroutine(End());
	}


	/// <summary>
	/// OnClickContact
	/// </summary>
	void OnClickContact()
	{
		// Replaces the ad list in the same view with the contact page.
		webViewObject.LoadURL("http://adm.example/adlist/contact?api_key=YOUR_API_KEY&identifier=" + ReqApiBase.CurrentPlayerID + "&device_id=1");
	}


	/// <summary>
	/// End this instance.
	/// </summary>
	IEnumerator End()
	{
		// One frame passes before the web view is destroyed; with no Fade instance, no scene
		// change happens.
		yield return null;

		Destroy(this.webViewObject);

		if(Fade.SharedInstance != null){
			Fade.SharedInstance.Out( 0.5f, () => {
				TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_GameMain");
			});
		}
	}


	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
	}
}
