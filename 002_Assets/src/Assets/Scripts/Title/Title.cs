/*
 * Runs the title scene: terms agreement, the announcement page, and login before moving to the
 * next scene. Start shows the paged agreement popup for non-Japanese languages until the stored
 * Kiyaku_OK value equals the current TITLE_007 text; otherwise, and after Kiyaku_Ok, an
 * Announcement object loads menu.php from the API server. OnClickStart runs ClickStart, which logs
 * in through Login, settles an account mismatch through DataMismatch, and then goes to
 * Scene_NickName or Scene_LoadingGameData. The IsError field carries each coroutine's outcome back
 * to its caller. AppCloseCheck gates both loading the announcement and starting, comparing the
 * clock with a cutoff read from localized text.
 */
using UnityEngine;
using System.Collections;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;
using Talrora.Net.Cache;

public class Title : MonoBehaviour {

	/// <summary>
	/// Added in Awake; DataMismatch uses it for its two-button choices.
	/// </summary>
	SysAlert alert;

	public GameObject popup2ButtonsPrefab;
	public GameObject popupOkPrefab;
	public GameObject popupYesNoPrefab;

	public GameObject presentCodePrefab;

	public GameObject popupKiyakuPrefab;
	public GameObject popupLINKPrefab;
	GameObject webGameObject;
	private UIButtonMessage close_Button;

	public float margin_left;	//!< webViewのマージン
	public float margin_right;	//!< webViewのマージン
	public float margin_top;	//!< webViewのマージン
	public float margin_bottom;	//!< webViewのマージン

	/// <summary>
	/// Found by name in Start only when the agreement popup is shown; the pagination methods rely
	/// on it and on pagination and mPanelObj being set.
	/// </summary>
	private UISysFontLabel policyBody;		//!< 規約文UIラベル	
	private UISysFontLabel pagination;			//!< 規約ページネーションUIラベル

	private GameObject mPanelObj;

	private int pageNum = 0;		//!< ページ番号	0ー2
	
	/// <summary>
	/// Written by Login and DataMismatch and read by ClickStart after each one returns.
	/// </summary>
	private bool IsError;

	/// <summary>
	/// Created after the fade-in or on agreement; OnClickStart and OnClickOption call into it.
	/// </summary>
	private Announcement announcement;

	void Awake ()
	{
		alert = gameObject.AddComponent<SysAlert>();	

		// Input stays off until the fade-in completes or the agreement popup is ready.
		UICamera.allowInput = false;
		// These overrides are undone in OnDestroy and cleared for a while by
		// CreatePresentCodeScreen and Kiyaku_No.
		PopUpWindowFactory.OverrideOkPrefab = popupOkPrefab;
		PopUpWindowFactory.OverrideYesNoPrefab = popupYesNoPrefab;
		PopUpWindowFactory.Override2ButtonsPrefab = popup2ButtonsPrefab;
        TalroraRequestManager.SharedInstance.IsForceIgnoreServerError = false;
      
        SystematicLoading.SetMiniPosition(new Vector3(176f, MCCameraResizer2D.ScreenSize.y * 0.5f - 24f, -9));
        
		ApplicatinEventsBridge.ClearNotification();
		
		TALRORAFacebook.GetSharedFacebookInstance().SilentLogin();
	}
	
	void OnDestroy()
	{
		// Moves the mini loading indicator to x = half the screen width minus 24, away from the
		// position Awake set.
		SystematicLoading.SetMiniPosition(new Vector3(MCCameraResizer2D.ScreenSize.x * 0.5f - 24f, MCCameraResizer2D.ScreenSize.y * 0.5f - 24f, -9));

		PopUpWindowFactory.OverrideOkPrefab = null;
		PopUpWindowFactory.OverrideYesNoPrefab = null;
		PopUpWindowFactory.Override2ButtonsPrefab = null;
	}

	void Start () {

		if (SoundPlayer.SharedInstance != null) {
			SoundPlayer.SharedInstance.PlayBGM (SoundPlayer.BGM.BGM_TITLE);
		}

		Debug.Log (PlayerPrefs.GetString ("Kiyaku_OK") + "!!!!!!!!!!");
		if (NCLanguageHelper.GetCurrentLanguage () != NCLanguage.Japanese) {
			// Comparing with the current TITLE_007 text means a value stored under another
			// language no longer matches, so the popup shows again.
			if(!PlayerPrefs.HasKey("Kiyaku_OK") || PlayerPrefs.GetString ("Kiyaku_OK") != Localization.instance.Get("TITLE_007"))
			{
				popupKiyakuPrefab.SetActive(true);
				// The popup is activated first because GameObject.Find only returns active
				// objects.
				policyBody = GameObject.Find("UISysFontLabel").GetComponent<UISysFontLabel>();
				pagination = GameObject.Find("Pagination").GetComponent<UISysFontLabel>();
	
				mPanelObj = GameObject.Find("Message_Scroll");
	
				policyBody.Text = Localization.instance.Get("TITLE_010");
				
				// The fade-in has no callback here; input is re-enabled at once so the popup can
				// be used.
				Fade.SharedInstance.In(0.5f, null);
				UICamera.allowInput = true;
			}
			else
			{
				popupKiyakuPrefab.SetActive(false);
				Fade.SharedInstance.In(0.5f, ()=> {
					
					UICamera.allowInput = true;
					announcement = new GameObject("Announcement").AddComponent<Announcement>();
					
					// Once the cutoff has passed no page is loaded, and OnClickStart opens the
					// NOTIFICATION_007 URL instead.
					if(AppCloseCheck() == false)
					{
						announcement.InitWithUrl(TalroraApp.SharedInstance.VersionManager.GetApiServer() + "/site/web/menu.php", this);
					}
				});
			}
		} else {
			
			
			popupKiyakuPrefab.SetActive(false);
			Fade.SharedInstance.In(0.5f, ()=> {
				
				UICamera.allowInput = true;
				announcement = new GameObject("Announcement").AddComponent<Announcement>();
				
				if(AppCloseCheck() == false)
				{
					announcement.InitWithUrl(TalroraApp.SharedInstance.VersionManager.GetApiServer() + "/site/web/menu.php", this);
				}
				
			});
		}


	}
	
	private void OnClickStart()
	{
		if(AppCloseCheck() == false)
		{	
			// Input and web view touch stay off until ClickStart ends in an error branch or a
			// scene change.
			UICamera.allowInput = false;
			announcement.SetWebViewTouchable(false);
			
			StartCoroutine(ClickStart());
		}
		else
		{
			Application.OpenURL(Localization.instance.Get("NOTIFICATION_007"));
			
		}
	}
	
	private void OnClickOption()
	{
		UICamera.allowInput = false;
		announcement.SetWebViewTouchable(false);

		Fade.SharedInstance.Out(0.5f, ()=> {
			// Input stays off through the fade so no second click lands before the scene changes.
			TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Option", null);
		});
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
        Vector3 center = Vector3.zero;			//!< Boxの中心
        Vector3 size = Vector3.zero;			//!< Boxのサイズ
        // The 680 by 640 box has its left edge at -ScreenSize.x/2; e.g. width 1136 gives center.x
        // = -228, spanning -568 to 112.
        center.x = (-MCCameraResizer2D.ScreenSize.x + 680f) *0.5f;
        center.y = 0;
        size.x = 680f;								//!< 左右マージン
        size.y = 640f;								//!< 上下マージン
		
		Gizmos.DrawWireCube(center, size);				//!< Boxを描く
	}

	IEnumerator ClickStart()
	{
		// Clears any player id and cached results from an earlier attempt before logging in.
		ReqApiBase.CurrentPlayerID = 0;
		TalroraNetCache.SharedInstance.Clear ();
		IsError = false;

		yield return StartCoroutine (Login ());
        if(IsError)
        {
            // No cached result means there is no server code to inspect, so only input is
            // restored.
            if(TalroraNetCache.SharedInstance.ResultBase == null)
            {
                UICamera.allowInput = true;
                yield break;
            }
            ServerResultCode resCode = TalroraNetCache.SharedInstance.ResultBase.ResultCode.ToResult();
            
            // On E_ASSOCIATE_DATAMISMATCH the player chooses an account; if that succeeds
            // DataMismatch has already logged in again, so the flow continues below.
            if (resCode == ServerResultCode.E_ASSOCIATE_DATAMISMATCH)
            {
                IsError = false;
				yield return StartCoroutine(DataMismatch());
				if (IsError) {		
					UICamera.allowInput = true;
					yield break;
				}
            }
            else if (resCode == ServerResultCode.SERVER_MAINTENANCE_ERR)
            {            
                // The maintenance screen restores input through its callback.
                Maintenance.Create(new System.Action(()=>{
                    UICamera.allowInput = true;
                }));
                yield break;
            }
            else
            {
                UICamera.allowInput = true;
                yield break;
            }
            
        }

        GameDataManager.SetCurrentGameCenterId();
		// ServerTimeGap is server time minus local Unix time: server 1000 and local 990 give 10.
		MCSystem.ServerTimeGap = GameDataManager.LoginPlayer.server_time - (long)MCSystem.GetUnixTimeNow();
        TalroraRequestManager.SharedInstance.bReqServerTime = false;		
        
        if(GameDataManager.LoginPlayer.is_create_player == 0)   //!< player作成がない場合ネーム入力へ
        {	
			// New players get a fresh save slot; existing ones load theirs below.
			SaveDataManager.Init((int)ReqApiBase.CurrentPlayerID);
            
            Fade.SharedInstance.Out(0.5f, () => {
                TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_NickName", null);
            });
        }
		else	//!< playerが作られている場合はHomeへ	
        {
            // For an existing player the saved async request queue is loaded, checked against this
            // player id and sent, with server errors ignored from here on.
            TalroraRequestManager.SharedInstance.IsAsyncQueueSavable = true;
            TalroraRequestManager.SharedInstance.IsForceIgnoreServerError = true;
            TalroraRequestManager.SharedInstance.LoadAsyncQueue();
            TalroraRequestManager.SharedInstance.CheckPlayerIdAsyncReq(ReqApiBase.CurrentPlayerID);
            TalroraRequestManager.SharedInstance.ForceRequestAsync();
            
            SaveDataManager.Load((int)ReqApiBase.CurrentPlayerID);
            
            // Map.world must come from the loaded save, so SaveDataManager.Load has to run first.
            Map.world = SaveDataManager.SaveData.lastWorld;

            CameraController.ResetCamInfo();
            
            Fade.SharedInstance.Out(0.5f, () => {
                TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_LoadingGameData", null);
            });
        }
	}
    
    IEnumerator Login()
    {
		string gid = GameCenter.GameCenterId;
		string uuid = string.Empty;
        // A missing uuid is replaced by a new GUID without hyphens; a failed keychain save is only
        // logged and the new value is still sent.
        uuid = KeyChainBinding.GetItem(ClientDefine.UuidKey);
		if(string.IsNullOrEmpty(uuid))
		{
			uuid = System.Guid.NewGuid().ToString().Replace("-", string.Empty);
			if (!KeyChainBinding.SetItem(ClientDefine.UuidKey, uuid))
			{
				MCDebug.Log("failed save uuid");
			}
		}

        ReqLoginPlayerGidUuid req = ReqLoginHelper.LoginByGidUuid(gid, uuid, null) as ReqLoginPlayerGidUuid;
        while (req.IsConnecting)
        {
            yield return null;
        }
        // On success the player id comes from the net cache's latest result and the login player
        // from the response.
        IsError = req.IsError;
		if(!IsError)
		{
			ReqApiBase.CurrentPlayerID = TalroraNetCache.SharedInstance.ResultBase.PlayerID;
            GameDataManager.SetLoginPlayer(req.Response.Result[ServerClassCode.roc_login_player] as roc_login_player);
		}
	}

	IEnumerator DataMismatch()
	{	
		// Fetches the two candidate accounts tied to this gid and uuid.
		ReqGetPlayerInfoGidUuid reqPlayerInfoGidUuid = (ReqGetPlayerInfoGidUuid)TalroraNetCommand.REQ_GET_PLAYER_INFO_GID_UUID.ToRequest();
		reqPlayerInfoGidUuid.gid = string.Empty;
		reqPlayerInfoGidUuid.uuid = string.Empty;
		reqPlayerInfoGidUuid.gid = GameCenter.GameCenterId;
		reqPlayerInfoGidUuid.uuid = KeyChainBinding.GetItem (ClientDefine.UuidKey);
		// A missing keychain item is sent as an empty uuid.
		if (reqPlayerInfoGidUuid.uuid == null) {
			reqPlayerInfoGidUuid.uuid = string.Empty;
		}
		reqPlayerInfoGidUuid.Connect (null, 1000);
		while (reqPlayerInfoGidUuid.IsConnecting) {
			yield return null;
		}
		if (reqPlayerInfoGidUuid.IsError) {
			IsError = true;
			yield break;
		}

		roc_player_info info1 = null;
		roc_player_info info2 = null;
		// The first roc_player_info becomes info1 and any later one info2, so with three entries
		// the last one wins.
		foreach (var pair in reqPlayerInfoGidUuid.Response.ResultFull) {
			if (pair.Key != ServerClassCode.roc_player_info) {
				continue;
			}
			if (info1 == null) {
				info1 = pair.Value as roc_player_info;
			} else {
				info2 = pair.Value as roc_player_info;
			}
		}
		int selectPlayer = -1;
		int alertIndex = -1;
		// Loops until button 1 of the second dialog confirms; any other answer returns to the
		// account choice.
		while (true) {
			selectPlayer = -1;
			alert.Init (new System.Action<int> ((int index) => {
				selectPlayer = index;
				return;
			} ));
			// An entry with player_id 0 is shown as DATASELECT_005 instead of its town level and
			// name.
			string select0 = info1.player_id == 0 ? Localization.instance.Get ("DATASELECT_005") : string.Format (Localization.instance.Get ("DATASELECT_001"), info1.town_level, info1.player_name);
			string select1 = info2.player_id == 0 ? Localization.instance.Get ("DATASELECT_005") : string.Format (Localization.instance.Get ("DATASELECT_001"), info2.town_level, info2.player_name);
			alert.Show2Button (Localization.instance.Get ("DATASELECT_000"), select0, select1);
			// The callbacks only ever set values of 0 or more, so each wait ends when the alert
			// reports a button.
			while (selectPlayer < 0) {
				yield return null;
			}

			alertIndex = -1;
			alert.Init (new System.Action<int> ((int index) => {
				alertIndex = index;
				return;
			} ));
			alert.Show2Button (Localization.instance.Get ("DATASELECT_002"), Localization.instance.Get ("DATASELECT_003"), Localization.instance.Get ("DATASELECT_004"));
			while (alertIndex < 0) {
				yield return null;
			}

			if (alertIndex == 1) {
				break;
			}
		}

		ReqApiBase reqUse = null;
		// Button 0 selects REQ_USE_GID and anything else REQ_USE_UUID; both send the same gid and
		// uuid.
		if (selectPlayer == 0) {
			ReqUseGid reqGid = (ReqUseGid)TalroraNetCommand.REQ_USE_GID.ToRequest ();
			reqGid.gid = reqPlayerInfoGidUuid.gid;
			reqGid.uuid = reqPlayerInfoGidUuid.uuid;
			reqUse = reqGid;
		} else {
			ReqUseUuid reqUuid = (ReqUseUuid)TalroraNetCommand.REQ_USE_UUID.ToRequest ();
			reqUuid.gid = reqPlayerInfoGidUuid.gid;
			reqUuid.uuid = reqPlayerInfoGidUuid.uuid;
			reqUse = reqUuid;
		}
		reqUse.Connect (null, 1000);
		while (reqUse.IsConnecting) {
			yield return null;
		}

		if (reqUse.IsError) {
			IsError = true;
			yield break;
		}

		// Logs in again so IsError and the login player reflect the chosen account.
		yield return StartCoroutine (Login ());
	}
	
	public void CreatePresentCodeScreen(WebViewObject webView)
	{
		GameObject go = GameObject.Instantiate(presentCodePrefab) as GameObject;
		// Parented to the title object so it is destroyed with the scene.
		go.transform.parent = this.transform;
		
		// 既存のポップアップのオーバーライドを解除
		PopUpWindowFactory.OverrideOkPrefab = null;
		PopUpWindowFactory.OverrideYesNoPrefab = null;
		PopUpWindowFactory.Override2ButtonsPrefab = null;
		
		PresentCode pc = go.GetComponent<PresentCode>();
		if(pc != null)
		{
			// PresentCode calls this from OnClickBack, putting the overrides back.
			pc.Init(webView, () => {
				// 既存のポップアップのオーバーライドを戻す
				PopUpWindowFactory.OverrideOkPrefab = popupOkPrefab;
				PopUpWindowFactory.OverrideYesNoPrefab = popupYesNoPrefab;
				PopUpWindowFactory.Override2ButtonsPrefab = popup2ButtonsPrefab;
			});
		}
	}
	
	private void Kiyaku_Ok()
	{
		Debug.Log("Kiyaku_Ok");
		
		// 各言語の"TITLE_007"を「同意する」で保存したのでログイン済み判定となります。
		PlayerPrefs.SetString("Kiyaku_OK", Localization.instance.Get("TITLE_007"));
		// Save at once so the agreement holds even if the app stops before PlayerPrefs would be
		// written.
		PlayerPrefs.Save();
		
		popupKiyakuPrefab.SetActive(false);
		UICamera.allowInput = true;
		announcement = new GameObject("Announcement").AddComponent<Announcement>();
		announcement.InitWithUrl(TalroraApp.SharedInstance.VersionManager.GetApiServer() + "/site/web/menu.php", this);
        
	}
	
	private void Kiyaku_No()
	{
		popupKiyakuPrefab.SetActive(false);
		// Input stays off while the confirmation dialog is open; Yes returns to Scene_Boot, No
		// reopens the popup.
		UICamera.allowInput = false;
		// 既存のポップアップのオーバーライドを解除
		PopUpWindowFactory.OverrideYesNoPrefab = null;
		
		// The YesNo override is cleared only around CreateYesNo, so this dialog is built from the
		// default prefab; it is restored right after creation, not when the dialog closes.
		PopUpWindowFactory.CreateYesNo(Localization.instance.Get("TITLE_013"), 
			() => {
				
				Fade.SharedInstance.Out(0.5f, () => {
					TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Boot", null);
				});
            
			}, 
			() => {
				popupKiyakuPrefab.SetActive(true);
				UICamera.allowInput = true;
            
			},
			false
		);			        
		
		// 既存のポップアップのオーバーライドを戻す
		PopUpWindowFactory.OverrideYesNoPrefab = popupYesNoPrefab;
	}
	
	private void DeletePrefas()
	{
		// Removing Kiyaku_OK makes Start show the agreement popup again for non-Japanese
		// languages.
		PlayerPrefs.DeleteKey ("Kiyaku_OK");
		PlayerPrefs.DeleteKey ("Beginner_Shop");
		PlayerPrefs.DeleteKey ("Cockpit_News");
		PlayerPrefs.DeleteKey ("Old_ShowTime");
		PlayerPrefs.Save();	
	}

	private void PaginateForward()
	{
		// Pages cycle 0 to 1 to 2 and back to 0; each step resets the scroll and shows TITLE_010,
		// TITLE_011 or TITLE_012 with its 1/3 to 3/3 label.
		switch(pageNum)
		{
			case 0:
				pageNum++;
				mPanelObj.GetComponent<UIDraggablePanel>().ResetPosition();
				policyBody.Text = Localization.instance.Get("TITLE_011");
				pagination.Text = "2/3";
				break;
			
			case 1:
				pageNum++;
				mPanelObj.GetComponent<UIDraggablePanel>().ResetPosition();
				policyBody.Text = Localization.instance.Get("TITLE_012");
				pagination.Text = "3/3";
				break;

			case 2:
				pageNum = 0;
				mPanelObj.GetComponent<UIDraggablePanel>().ResetPosition();
				policyBody.Text = Localization.instance.Get("TITLE_010");
				pagination.Text = "1/3";
				break;
			
			default:
				break;
		}
	}
	
	private void PaginateBackward()
	{
		// The reverse cycle, wrapping from page 0 to page 2.
		switch(pageNum)
		{
			case 0:
				pageNum = 2;
				mPanelObj.GetComponent<UIDraggablePanel>().ResetPosition();
				policyBody.Text = Localization.instance.Get("TITLE_012");
				pagination.Text = "3/3";
				break;
			
			case 1:
				pageNum--;
				mPanelObj.GetComponent<UIDraggablePanel>().ResetPosition();
				policyBody.Text = Localization.instance.Get("TITLE_010");
				pagination.Text = "1/3";
				break;
			
			case 2:
				pageNum--;
				mPanelObj.GetComponent<UIDraggablePanel>().ResetPosition();
				policyBody.Text = Localization.instance.Get("TITLE_011");
				pagination.Text = "2/3";
				break;
			
			default:
				break;
		}
	}

	private bool AppCloseCheck()
	{
		System.DateTime d = new System.DateTime(1970, 1, 1,0,0,0, System.DateTimeKind.Utc);
        
		// Seconds since the Unix epoch in UTC.
		double n = (System.DateTime.UtcNow - d).TotalSeconds;
		
		double closeLine;
		// If the text does not parse, TryParse leaves closeLine at 0, so the check returns true; a
		// cutoff of 100 returns true from second 101 on.
		double.TryParse(Localization.instance.Get ("NOTIFICATION_006"), out closeLine);
		
		if(n > closeLine)
		{
			return true;
		}

		return false;	
	}
}
