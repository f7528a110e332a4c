/*
 * Shows the news web view and lets the player post to Twitter, Facebook or LINE for a daily bonus.
 * Start builds the web view, loads a page keyed by a compressed device id, sizes it from the
 * inspector margins and prefetches post text. Messages from the page arrive in the Init callback.
 * Each SNS coroutine hides the web view and sets bBackBlocked so cancel is ignored. It then shows
 * a dialog, may send a bonus request and restores the view. End records lastShowNews, saves and
 * returns to Scene_GameMain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;
using System.Linq;
using System.Text;
using Ionic.Zlib;

public class Scene_News : MonoBehaviour 
{
	/// <summary>
	/// オープン日が入らない判定
	/// </summary>
	/// <returns><c>true</c>, if show news was ised, <c>false</c> otherwise.</returns>
	public static bool IsShowNews()
	{
		// Players with a tutorial count below 7 never see news.
		if(GameDataManager.LoginPlayer!=null && GameDataManager.LoginPlayer.tutorial_count<7)
			return false;
		// 32400 seconds is nine hours, shifting server Unix time to Japan time.
		ulong time=MCSystem.GetUnixTimeServerTime()+32400;//JST
		ulong one_day_sec=86400;//１日の秒数
		
		ulong last_day=(ulong)(SaveDataManager.SaveData.lastShowNews+32400) / one_day_sec * one_day_sec;
		ulong now =time / one_day_sec * one_day_sec;
		
		//実質はscene_gameMain on_start直後のみ動く
		if(Application.loadedLevelName == "Scene_GameMain" && ((ulong)((long)time - ( SaveDataManager.SaveData.lastShowNews+32400)) < 20))
		{
			// The offset cancels in the subtraction, so this is reached only within 20 seconds
			// after lastShowNews was set. A lastShowNews ahead of server time wraps to a huge
			// ulong and falls through to true.
			return false;
		}
		return true ;
	}

	public float margin_left;//! 左マージン。
	public float margin_right;//! 右マージン。
	public float margin_top;//! 上マージン。
	public float margin_bottom;//! 下マージン。
	WebViewObject webViewObject;//webビュー。
	
	// for dialog
	public GameObject loadingGo;
	public GameObject contributionPrefab;//! pefabポインタ。
	public GameObject snsPostSendPrefab;//!pefabポインタ。
	
	/// <summary>
	/// sns連携
	/// </summary>
	public UISprite spriteTwitter;//! アセットポインタ1。
	public UISprite spriteFacebook;//!アセットポインタ2。
	public UISprite spriteLine;//!アセットポインタ3。
	
	bool bEnd=false;//!終了フラグ。	
	bool kTVEnd=false;
	
	void Awake()
	{
		// Created in Awake so the object exists before Start initializes it.
		webViewObject = new GameObject ("WebViewObject").AddComponent<WebViewObject> ();

	}
	void Start () 
	{
		MainMenuController.cockpitNews_Flg = true;
            if(Fade.SharedInstance != null) Fade.SharedInstance.In(0.5f);

        UICamera.allowInput = true;
        bBackBlocked = false;

				// Webview作成処理
				webViewObject.Init(Localization.instance.Get("CONNECTION_ERROR_000"), string.Empty, (msg) =>//webview初期化。
				{
			MCDebug.Log(string.Format("CallFromJS[{0}]", msg));
		
			// Page messages work as follows: WebViewClose returns to the main scene and two others
			// toggle BGM. Any other message is opened externally if it is an http(s) link and,
			// separately, logged if it contains "news".
			switch(msg)
			{
			case "WebViewClose":
				MCDebug.Log ("push webview close button");
				
				// メモリの圧迫を防ぐために、webviewを閉じたらそのシーンに戻るようにする
				UnityEngine.Object.Destroy(webViewObject);            
				// This path returns to the main scene without writing lastShowNews, which only End
				// sets.
				if(Fade.SharedInstance != null)
					Fade.SharedInstance.Out(0.5f, () =>
				                        {
						TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_GameMain");                            
					});
				break;
			case "BgmPlay":
				SoundPlayer.SharedInstance.PlayBGM(SoundPlayer.BGM.Main);
				break;
			case "BgmStop":
				if(SoundPlayer.SharedInstance != null)
					SoundPlayer.SharedInstance.StopBGM();
				break;
			default:
				if(msg.Contains("http") && IsWebUrl(msg))
				{
			Application.OpenURL (msg);
				}
				if(msg.Contains("news"))
				{
			OnClickNewsTab(msg);
				}
				break;
			}
		});

        // The page path depends on the client version and on Japanese versus other languages;
        // player_id carries CompressString of "uuid-gid-version".
        webViewObject.LoadURL("https://appinfo.newsportal.example/" + ClientVersion.CurrentVersion + "/ios/" + ((NCLanguageHelper.GetCurrentLanguage() == NCLanguage.Japanese) ? "?player_id=" : "indexeng.html?player_id=") + CompressString(GetGidUuidString() + "-" + ClientVersion.CurrentVersion));
        webViewObject.SetVisibility(true);
		webViewObject.SetVisibilityButton(false);
		// WebViewのマージンを、UIカメラのピクセル座標を考慮して算出
		UICamera camera = UICamera.FindCameraForLayer(0);
		if(camera != null)
		{
			if(camera.cachedCamera != null)
			{
				// The screen-area corners, inset by the inspector margins, are projected through
				// the UI camera to pixels. The far edges become margins by subtracting from
				// Screen.width and Screen.height. Nothing is set if no UI camera is found for
				// layer 0.
				Vector3 TankoPosL2D = camera.cachedCamera.WorldToScreenPoint(new Vector3(-MCCameraResizer2D.ScreenSize.x * 0.5f + margin_left, -MCCameraResizer2D.ScreenSize.y * 0.5f + margin_top, 0));
				Vector3 TankoPosU2D = camera.cachedCamera.WorldToScreenPoint(new Vector3(MCCameraResizer2D.ScreenSize.x * 0.5f - margin_right, MCCameraResizer2D.ScreenSize.y * 0.5f - margin_bottom, 0));
				webViewObject.SetMargins((int)TankoPosL2D.x, (int)TankoPosL2D.y, (int)(Screen.width - TankoPosU2D.x), (int)(Screen.height - TankoPosU2D.y));
			}
		}
		
		// webviewのjsからunityに直接通信できるように（プラグイン未使用）
		switch (Application.platform) {
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.IPhonePlayer:
			// On macOS and iOS this adds window.Unity.call, which points a throwaway iframe at a
			// unity: URL so the page can send a message to the Init callback.
			webViewObject.EvaluateJS (
@"window.addEventListener('load', function() {
	window.Unity = {
        call:function(msg) {
            var iframe = document.createElement('IFRAME');
            iframe.setAttribute('src', 'unity:' + msg);
            document.documentElement.appendChild(iframe);
            iframe.parentNode.removeChild(iframe);
            iframe = null;
        }
	}
}, false);"
) ;
			break;

		}
		// 画面下部のSNSボタンの設定

		
		if(GameDataManager.PlayerInfo!=null)
		{
			//twitter
			if(GameDataManager.PlayerInfo.is_tweet_today != 0)
			{
				// Networks already posted to today show disabled icons; their click handlers also
				// refuse them.
				spriteTwitter.spriteName="Icon_Twitter_Dis";
			}
			//facebook
			if(GameDataManager.PlayerInfo.is_feed_today != 0)
			{
				spriteFacebook.spriteName="Icon_Facebook_Dis";
			}
			//LINE
			if(GameDataManager.PlayerInfo.is_line_today != 0)
			{
				spriteLine.spriteName="Icon_Line_Dis";
			}
			//100829ダイアログにテキストを出すために、事前にレスポンスを受けておく。
			if(GameDataManager.PlayerInfo.is_tweet_today == 0 || GameDataManager.PlayerInfo.is_feed_today == 0 || GameDataManager.PlayerInfo.is_line_today == 0)
			{
				// Post text is prefetched only when at least one network is still open. Otherwise
				// reqGetTweetTimeText stays null and the coroutines fall back to SNS_005.
				reqGetTweetTimeText = TalroraNetCommand.REQ_GET_TWEET_TIME_TEXT.ToRequest() as ReqGetTweetTimeText;
				reqGetTweetTimeText.language_id = (int)(NCLanguageHelper.GetCurrentLanguage());
				reqGetTweetTimeText.Connect(null, 1000);
			}
		}
        
        UICamera.allowInput = true;
        bBackBlocked = false;
	}
    
    void OnClickCancel()//キャンセルボタンタッチ時の動作。
	{
        // bBackBlocked is true while an SNS dialog owns the screen.
        if(bBackBlocked)
            return;

		UICamera.allowInput = false;
		StartCoroutine(End());
	}

	IEnumerator End()//終端処理。
	{		
		// ダイアログを消す
		loadingGo.SetActive(false);
		yield return null;
		
		// webviewを消す
		UnityEngine.Object.Destroy(webViewObject);

		if(Fade.SharedInstance != null)
		Fade.SharedInstance.Out(0.5f, () =>
		{
			// The timestamp written here is what IsShowNews compares against.
			SaveDataManager.SaveData.lastShowNews=(int)MCSystem.GetUnixTimeServerTime();
			Debug.Log("ClickCancel");
			SaveDataManager.Save();
			TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_GameMain");
		});
	}
	void OnClickTwitter()//twitterボタンタッチ時の動作。
	{
		if(GameDataManager.PlayerInfo.is_tweet_today != 0)
		{
			return;
		}
		UICamera.allowInput = false;
		StartCoroutine(ReqWait(SnsContributionDialog.SnsType.Twitter));
	}
	
	void OnClickFacebook()//facebookボタンタッチ時の動作。
	{
		if(GameDataManager.PlayerInfo.is_feed_today != 0)
		{
			return;
		}
		UICamera.allowInput = false;
		StartCoroutine(ReqWait(SnsContributionDialog.SnsType.Facebook));
	}
	
	void OnClickLine()//LINEボタンタッチ時の動作。
	{
		if(GameDataManager.PlayerInfo.is_line_today != 0)
		{
			return;
		}
		UICamera.allowInput = false;
        StartCoroutine(ReqWaitLine());
		
	}
	ReqGetTweetTimeText reqGetTweetTimeText;//リクエスタ(SNS投稿文。)。
	private IEnumerator ReqWait(SnsContributionDialog.SnsType type)//SNS連携処理(メソッド)。
	{
#region TalroraUtil.MemCleanup();
        // キャッシュクリア
        yield return StartCoroutine(TalroraApp.SharedInstance.CharaAssetManager.ClearCacheAll());
        yield return StartCoroutine(TalroraApp.SharedInstance.MapAssetManager.ClearCacheAll());
        yield return StartCoroutine(TalroraApp.SharedInstance.GachaAssetManager.ClearCacheAll());
        // Runs after the character, map and gacha asset caches have been cleared in order.
        System.GC.Collect();
        
#endregion

		//ダイアログに入れるUIテキスト。
		string text = Localization.instance.Get("SNS_005");
		// Waits for the prefetched request, then one more frame. Only a successful response
		// holding a roc_tweet_info replaces the localized default.
		if(reqGetTweetTimeText!=null)
		{
			while(reqGetTweetTimeText.IsConnecting)
			{
				yield return null;
			}
			yield return null;
			if(!reqGetTweetTimeText.IsError)
			{
				roc_tweet_info server = reqGetTweetTimeText.Response.Result[ServerClassCode.roc_tweet_info] as roc_tweet_info;
				if(server != null) 
					text = server.text;
			}
		}
		// Server Unix seconds become a day count, and even days get a trailing space: day 20000
		// gets one, day 20001 does not.
		ulong now_day =MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime();
		now_day /= 86400;
		if(now_day % 2==0)
		{
			text += " ";
		}
		
		// ダイアログを消す
		loadingGo.SetActive(false);
		yield return null;
		//WEBViewを消去。
		webViewObject.SetVisibility(false);
	
		// ダイアログ生成する前に処理再開しておく
		UICamera.allowInput = true;
		
		//バックボタンを無効化。
		bBackBlocked=true;
		
		// ダイアログ生成
		GameObject go = Instantiate(contributionPrefab) as GameObject;
		
		SnsContributionDialog dialog = go.GetComponent<SnsContributionDialog> ();
		
		// The first callback receives whether the dialog failed, and on success sends the matching
		// bonus request; the next lambda handles cancel. Only Twitter and Facebook appear here
		// because LINE goes through ReqWaitLine.
		dialog.Init(type, (dialogError) => {
			UICamera.allowInput = false;
			if(dialogError) 
			{
				PopUpWindowFactory.CreateOkLocalize("SNS_008", () => {
					UICamera.allowInput = true;
					webViewObject.SetVisibility(true);
					webViewObject.SetVisibilityButton(false);
					bBackBlocked=false;
				});
			} 
			else 
			{
				switch (type) {
				case SnsContributionDialog.SnsType.Twitter:
					{
						TalroraNetCommand.REQ_TWEET_TIME_BONUS.ToRequest().Connect((bool IsError, TalroraNetResponse res) => {
							UICamera.allowInput = true;
							// The today flag and icon change only after the player dismisses the
							// post-sent dialog.
							if (!IsError) {
								// twitter連携成功
								MakePostSendDialog(() => {
									GameDataManager.PlayerInfo.is_tweet_today = 1;
									spriteTwitter.spriteName="Icon_Twitter_Dis";

									webViewObject.SetVisibility(true);
									webViewObject.SetVisibilityButton(false);
									bBackBlocked=false;
								});
							} else {
								webViewObject.SetVisibility(true);
								webViewObject.SetVisibilityButton(false);
								bBackBlocked=false;
							}
						},1000);
					}
					break;

				case SnsContributionDialog.SnsType.Facebook:
					{
						TalroraNetCommand.REQ_FEED_TIME_BONUS.ToRequest().Connect((bool IsError, TalroraNetResponse res) => {
							UICamera.allowInput = true;
							if (!IsError) {
								// facebook連携成功
								MakePostSendDialog(() => {
									GameDataManager.PlayerInfo.is_feed_today = 1;
									spriteFacebook.spriteName="Icon_Facebook_Dis";

									webViewObject.SetVisibility(true);
									webViewObject.SetVisibilityButton(false);
									bBackBlocked=false;
								});
							} else {
								webViewObject.SetVisibility(true);
								webViewObject.SetVisibilityButton(false);
								bBackBlocked=false;
							}
						},1000);
					}
					break;

				}
			}
		}, () => {
			UICamera.allowInput = true;
			bBackBlocked=false;
			webViewObject.SetVisibility(true);
			webViewObject.SetVisibilityButton(false);
		}, text, string.Empty);
	}
	
	// LINE連携
	private IEnumerator ReqWaitLine()//LINE連携処理(メソッド)。
	{
#region TalroraUtil.MemCleanup();
        // キャッシュクリア
        yield return StartCoroutine(TalroraApp.SharedInstance.CharaAssetManager.ClearCacheAll());
        yield return StartCoroutine(TalroraApp.SharedInstance.MapAssetManager.ClearCacheAll());
        yield return StartCoroutine(TalroraApp.SharedInstance.GachaAssetManager.ClearCacheAll());
        System.GC.Collect();
#endregion
	
	
		//ダイアログに入れるUIテキスト。
		string text = Localization.instance.Get("SNS_005");
		if(reqGetTweetTimeText!=null){
			while(reqGetTweetTimeText.IsConnecting)
			{
				yield return null;
			}
			yield return null;
			if(!reqGetTweetTimeText.IsError)
			{
				roc_tweet_info tweet = reqGetTweetTimeText.Response.Result[ServerClassCode.roc_tweet_info] as roc_tweet_info;
				if (tweet != null)
					text = tweet.text;
			}
		}
		// LINE用テキスト追加
		string url = Localization.instance.Get("SNS_URL_LINE");
		// The localized LINE URL is appended only when present.
		if (!string.IsNullOrEmpty(url)) {
			text = text + " " + url;
		}
		// ダイアログを消す
		loadingGo.SetActive (false);
		yield return null;
		
		//WEBViewを消去。
		webViewObject.SetVisibility(false);
		//バックボタンを無効化。
		bBackBlocked=true;
		
		// LINE確認ダイアログ
		bool bDialogFinished = false;
		PopUpWindowFactory.CreateOkLocalize("SNS_LINE_000", () => {
			bDialogFinished = true;
		});
		// The confirmation popup's OK sets the flag; the coroutine waits for it before going on.
		while (!bDialogFinished) {
			yield return null;
		}
		
		// LINEアプリ未インストールの場合は、SNS連携記録の通信はスキップする
		if(!SysDevice.CanOpenURL ("line://msg/text/")){
			// When the LINE scheme cannot be opened, the text is still passed to Line.SendText,
			// but no bonus request is sent and the flag stays unchanged.
			Line.SendText(text);
			UICamera.allowInput = true;
			bBackBlocked=false;
			webViewObject.SetVisibility(true);
			yield break;
		}
		
		// On success the day's flag is set and the message sent before the icon is disabled.
		// Either result restores input, back and the web view.
		TalroraNetCommand.REQ_LINE_TIME_BONUS.ToRequest().Connect((bool IsError, TalroraNetResponse res) => {
			if (!IsError) {
				GameDataManager.PlayerInfo.is_line_today = 1;
				// LINEメッセージ送信
				Line.SendText(text);
				spriteLine.spriteName="Icon_Line_Dis";
				bBackBlocked = false;
				UICamera.allowInput = true;
			} else {
				bBackBlocked = false;
				UICamera.allowInput = true;
			}
			webViewObject.SetVisibility(true);
			webViewObject.SetVisibilityButton (false);
		},1000);
	}
	
	GameObject snsPostSendGo;//!gameobjectポインタ(SNSへの投稿)。
	Action snsPostSendFinishedCallback;//!アクションポインタ(SNSへの投稿)。

	/// <summary>
	/// 投稿完了ダイアログ生成
	/// </summary>
	/// <param name="callback">Callback.</param>
	void MakePostSendDialog(Action callback)//投稿完了ダイアログ生成(メソッド)。
	{
		// Only one pending dialog is tracked; a second call replaces the stored object and
		// callback.
		GameObject dialog = Instantiate(snsPostSendPrefab) as GameObject;
		dialog.transform.parent = gameObject.transform;

		// The prefab's Wnd_Send/Btn_Yes button is wired to OnClickSendOk on this object.
		UIButtonMessage msg = dialog.transform.Find("Wnd_Send/Btn_Yes").GetComponent<UIButtonMessage>();
		msg.target = gameObject;
		msg.functionName = "OnClickSendOk";
		
		snsPostSendGo = dialog;
		snsPostSendFinishedCallback = callback;
	}
	
	/// <summary>
	/// 投稿完了ダイアログのOKボタン押下時
	/// </summary>
	void OnClickSendOk()//OKボタンを押したときに投稿完了ダイアログを消す
	{
		// The callback runs before the dialog is destroyed.
		if(snsPostSendFinishedCallback != null)
			snsPostSendFinishedCallback();
		
		Destroy(snsPostSendGo);
	}
	
	/// <summary>
	/// 通信用の"UUID-GameCenterID"文字列を取得する
	/// </summary>
	/// <returns>The gid uui d string.</returns>
    public static string GetGidUuidString()//!「UUID-GameCenterID」文字列取得(メソッド)。
    {
		string gid = GameCenter.GameCenterId;
        string uuid = KeyChainBinding.GetItem(ClientDefine.UuidKey);
        // A missing keychain value becomes empty, giving "-" followed by the GameCenter id.
        if(string.IsNullOrEmpty(uuid))
            uuid = string.Empty;
        return uuid + "-" + gid;
    }

	// 圧縮関数
	public static string CompressString(string str)//圧縮関数(メソッド。)。
	{
        MCDebug.Log("raw=" + str);
		byte[] data = Encoding.UTF8.GetBytes(str);
		
		// Empty input returns an empty string before any compression.
		if(data.Length <= 0)
			return string.Empty;
		
		for (int i = 0, max = data.Length; i < max; i++) 
		{
			// Each byte is XORed with one fixed constant before zlib compression.
			data[i] = (byte)(data[i] ^ 0x9A);
		}
		
		data = ZlibStream.CompressBuffer(data);
		
		StringBuilder sb = new StringBuilder();
		for (int i = 0, max = data.Length; i < max; i++) 
		{
			// Each compressed byte becomes two uppercase hex digits (10 gives "0A"), so the result
			// is twice the compressed length.
			sb.Append(data[i].ToString("X2"));
		}
        MCDebug.Log("compress=" + sb.ToString());
		return sb.ToString();
	}
	
	private static bool IsWebUrl(string msg)
	{
		Uri uri;
		// Accepts only absolute http or https URIs; "mailto:x" or a relative "news/1" fail.
		return Uri.TryCreate(msg, UriKind.Absolute, out uri)
			&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
	}

	void OnClickNewsTab(string msg)//NEWSタブ押下時。
	{
		// The event is sent only when the analytics instance exists and
		// TutorialCompletion.PlayFlag() is false.
		if (GoogleAnalytics.instance && !TutorialCompletion.PlayFlag())//googleAnalyticイベント送信。
		{
			GoogleAnalytics.instance.LogEvent("OpenWeb", msg);
		}
	}

	bool bBackBlocked = false;//!バック無効化するか。
    
	public static bool bKawaiiFlg = false;
}
