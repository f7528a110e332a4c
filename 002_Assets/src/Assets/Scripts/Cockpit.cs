/*
 * Drives the main HUD. To hide the cockpit it plays the cockpit animation backwards, then spawns a
 * put-in object; to restore it, it plays forward and destroys that object when its reversed
 * animation ends. It also slides the menu, harvest and side buttons, and keeps the present, gacha,
 * quest and friend indicators in step with save data and tutorial state. Start passes on a present
 * code from a URL parameter and asks the server for update flags. Update refreshes the present and
 * gacha buttons every frame, and quests at most once per second through a static timer.
 */
using UnityEngine;
using System;
using System.Collections;

using Talrora;
using Talrora.Net;

public class Cockpit : MonoBehaviour 
{
	public GameObject questButton01;
	public GameObject questButton02;
	public GameObject presentButton;
	public Animation presentButtonAnimation;
	public GameObject buttonGacha;
	public Animation gachaNewAnimation;
	public GameObject cockpitPutInPrefab;
	public GameObject buttonPutoutGo;
	public SimpleWorldSelect simlpeWorldSelect;
	public GameObject buttonMarket;
	public UISprite friendBadge;
	public bool bHide;
	public GameObject newsBadge;
	
	public GameObject menuUp;
	public GameObject harvestButton01;
	public GameObject harvestButton02;
	public GameObject ticketHarvestButton;
	public GameObject buttonNews;
	public GameObject buttonFriend_List;
	public GameObject buttonPresent;
	/// <summary>
	/// Menu position at the last menu tap, which OnClickMenu compares with the current y to pick a
	/// direction; Start seeds y with 999, so a first tap takes the reverse branch unless the menu
	/// sits above that.
	/// </summary>
	private Vector3 oldMenuY;
	
	//ロード直しのタイミングを管理
	private static float updateTimer = 0f;

	private tm_gacha_list gachaList;
	
	private GameObject putInGo;
	
	/// <summary>
	/// Set in OnDestroy so that the update-flag callback, which can arrive after this object is
	/// gone, returns without touching the badge.
	/// </summary>
	private bool bDestroy;
	
	void Awake()
	{
		bHide = false;
		bDestroy = false;
		gachaList = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_gacha_list>();
	}
	
	void Start()
	{
		// ロード直しのタイミングを管理
		UpdateTimerReset();
		
		UpdateHarvestButton();
		oldMenuY = new Vector3(0,999,0);
		
		// Removing the scheme entry before sending means a later Start does not send the same code
		// again; the request is fired without a callback.
		string UrlSchemaPresentCode = UrlScheme.GetParam("kittykawaii", "id");
		if(!string.IsNullOrEmpty(UrlSchemaPresentCode))
		{
			UrlScheme.Remove("kittykawaii");
			//ここにギフトのリクエストを記入
			ReqStartUpPresent req = TalroraNetCommand.REQ_START_UP_PRESENT.ToRequest() as ReqStartUpPresent;
			req.present_code = UrlSchemaPresentCode;
			req.Connect();
		}

		presentButtonAnimation.enabled = false;
		// Shows the saved friend flag until ReqUpdateFlag's answer replaces it.
		friendBadge.enabled = SaveDataManager.SaveData.updateFlag.Friend;
		
		this.ReqUpdateFlag();
	}
	
	void OnDestroy()
	{
		bDestroy = true;
	}
	
	public static void UpdateTimerReset()
	{
		updateTimer = 0f;
	}
	
	void OnEnable()
	{
		// 一時的に非表示状態なら
		if(bHide)
		{
			// If the object is re-enabled while hidden, the put-in object is rebuilt and replayed.
			MakePutIn();
		}
		simlpeWorldSelect.Enable();
	}
	
	void OnClickHide()
	{
		if(bHide) return;
		if(this.animation == null) return;
		
		// Colliders are switched off so no cockpit button reacts while it is hidden.
		Collider[] colliders = this.gameObject.GetComponentsInChildren<Collider>();
		foreach(Collider col in colliders)
		{
			col.enabled = false;
		}
		
		// Each state runs backwards from its last frame, so the Play below runs the opening
		// animation in reverse.
		foreach( AnimationState state in this.animation )
		{
			state.speed = -1f;
			state.time  = state.length;
		}
	
		//harvest移動
		objAnimationPlay(harvestButton01, "UI_Button_Seed01", 1, harvestButton01.animation["UI_Button_Seed01"].length);
		objAnimationPlay(harvestButton02, "UI_Button_Seed02", 1, harvestButton02.animation["UI_Button_Seed02"].length);
		objAnimationPlay(ticketHarvestButton, "UI_Button_TicketHarvest", 1, ticketHarvestButton.animation["UI_Button_TicketHarvest"].length);
		
		//コックピットが閉まってるアニメーション再生
		this.animation.Play();

		StartCoroutine(this.WaitHideAnimation());
		
		//ここからbannerの移動制御
		GameObject bannerManager = GameObject.Find("BannerObject");
		// GameObject.Find returns null when no object has that name, so the scene must contain
		// BannerObject.
		bannerManager.SendMessage("GoToOtherScene");
		bHide = true;
	}
	
	IEnumerator WaitHideAnimation()
	{
		if(this.animation != null)	// シーン遷移の時にnullになることがある
		{
			while(this.animation.isPlaying)
			{
				yield return null;
			}
		}
		// Runs only after the reverse animation stops playing, so the put-in object never appears
		// over a half-closed cockpit.
		MakePutIn();
	}
	
	void OnClickAppear()
	{
		if(!bHide) return;
		if(this.animation == null) return;
		
		// Undoes OnClickHide: colliders come back, states run forward, and Stop resets playing
		// before Play restarts.
		Collider[] colliders = this.gameObject.GetComponentsInChildren<Collider>();
		foreach(Collider col in colliders)
		{
			col.enabled = true;
		}
		
		foreach( AnimationState state in this.animation )
		{
			state.speed = 1f;
		}
		this.animation.Stop();	// animation.IsPlaying()をfalseにしておかないとWaitHideAppearが動いて片付いてしまうことがある
		this.animation.Play();

		Animation anim = this.GetPutInAnimation();
		if(anim != null)
		{
			// The put-in animation runs in reverse; when it ends, FinishedPutIn is sent to this
			// object and destroys the put-in object.
			ActiveAnimation aa = ActiveAnimation.Play(anim, string.Empty, AnimationOrTween.Direction.Reverse);
			aa.eventReceiver = this.gameObject;
			aa.callWhenFinished = "FinishedPutIn";
		}
		
		//ここからbannerの移動制御
		GameObject bannerManager = GameObject.Find("BannerObject");
		bannerManager.SendMessage("BackToOtherScene");
		
		bHide = false;
	}
	
	void OnClickAddTicket()
	{
		// Does nothing during the tutorial; it only selects the ticket tab.
		if(TutorialCompletion.PlayFlag()) return;
		
		Market.SelectTabTicket();
	}
	
	void OnClickAddCoin()
	{
		// チュートリアル中だったら処理しない
		if(TutorialCompletion.PlayFlag()) return;
		
		// Selects the coin tab, then opens the market.
		Market.SelectTabCoin();
		MainMenuController.instance.GoMarket();
	}
	
	void OnClickMenu()
	{
		
		if(GoogleAnalytics.instance && TutorialCompletion.PlayFlag() == false)
		{
			GoogleAnalytics.instance.LogEvent("Cockpit", "tap_menu");
		}
		
		// チュートリアル矢印を消去
		if(GameObject.Find("button_menu/TutorialArrow(Clone)") != null)
		{
			Destroy(GameObject.Find("button_menu/TutorialArrow(Clone)"));
		}

		// Mid-animation, every clip is reversed from its current time, so a second tap turns the
		// slide around where it is.
		if(menuUp.animation.isPlaying)
		{
			MenuUpDown();
			//メニューのほうで感知させてるので反転が必要。
			
			objAnimationPlay(menuUp, "TestMenu", menuUp.animation["TestMenu"].speed *-1, menuUp.animation["TestMenu"].time);
			objAnimationPlay(harvestButton01, "UI_Button_Seed01", harvestButton01.animation["UI_Button_Seed01"].speed *-1, harvestButton01.animation["UI_Button_Seed01"].time);
			objAnimationPlay(harvestButton02, "UI_Button_Seed02", harvestButton02.animation["UI_Button_Seed02"].speed *-1, harvestButton02.animation["UI_Button_Seed02"].time);
			ButtonInAnimation(buttonNews.animation["UI_Button_Left_N"].speed *-1, buttonNews.animation["UI_Button_Left_N"].time);
			objAnimationPlay(ticketHarvestButton, "UI_Button_TicketHarvest", ticketHarvestButton.animation["UI_Button_TicketHarvest"].speed *-1, ticketHarvestButton.animation["UI_Button_TicketHarvest"].time);

		}
		else if(menuUp.transform.localPosition.y > oldMenuY.y)
		{
			Debug.Log(oldMenuY.y + "!!!!!!!!!!");
			MenuUpDown();
			
			objAnimationPlay(menuUp, "TestMenu", 1,0);
			objAnimationPlay(harvestButton01, "UI_Button_Seed01", 1,0);
			objAnimationPlay(harvestButton02, "UI_Button_Seed02", 1,0);
			ButtonInAnimation( -1, buttonNews.animation["UI_Button_Left_N"].length);
			objAnimationPlay(ticketHarvestButton, "UI_Button_TicketHarvest", 1, 0);

		}
		else if(menuUp.transform.localPosition.y <= oldMenuY.y)
		{
			MenuUpDown();
			
			objAnimationPlay(menuUp, "TestMenu", -1, menuUp.animation["TestMenu"].length);
			objAnimationPlay(harvestButton01, "UI_Button_Seed01", -1, harvestButton01.animation["UI_Button_Seed01"].length);
			objAnimationPlay(harvestButton02, "UI_Button_Seed02", -1, harvestButton02.animation["UI_Button_Seed02"].length);
			ButtonInAnimation(1, 0);
			objAnimationPlay(ticketHarvestButton, "UI_Button_TicketHarvest", -1, ticketHarvestButton.animation["UI_Button_TicketHarvest"].length);

		}
		
	}
	
	
	/// <summary>
	/// Creates the put-in object only if none exists. It is parented here, and its button messages
	/// are routed to this object. Its animation then plays in either case.
	/// </summary>
	void MakePutIn()
	{
		if(GetPutInAnimation() == null)
		{
			putInGo = GameObject.Instantiate(cockpitPutInPrefab) as GameObject;
			putInGo.name = "Cockpit_PutIn";
			putInGo.transform.parent = this.transform;
			putInGo.GetComponentInChildren<UIButtonMessage>().target = this.gameObject;
		}
		
		Animation anim = GetPutInAnimation();
		if(anim != null)
		{
			anim.Play();
		}
		
	}
	
	Animation GetPutInAnimation()
	{
		if(putInGo == null) return null;
		return putInGo.GetComponentInChildren<Animation>();
	}
	
	/// <summary>
	/// Called when the reversed put-in animation finishes; clearing the field lets MakePutIn create
	/// a fresh one next time.
	/// </summary>
	void FinishedPutIn()
	{
		if(putInGo != null )
		{
			GameObject.Destroy(putInGo);
			putInGo = null;
		}
	}
	
	void Update()
	{
		UpdatePresentButton();
		UpdateGachaButton();
		
		// Changes buttonPutoutGo's active state only when it differs from what the tutorial state
		// calls for.
		if(TutorialCompletion.PlayFlag() && buttonPutoutGo.activeSelf)
		{
			buttonPutoutGo.SetActive(false);
		}
		else if(TutorialCompletion.PlayFlag() == false && buttonPutoutGo.activeSelf == false)
		{
			buttonPutoutGo.SetActive(true);
		}
		
		// For example, at 60 frames per second about 60 frames pass between quest refreshes;
		// UpdateTimerReset sets the timer to zero, so the next Update refreshes at once.
		updateTimer = updateTimer - Time.deltaTime;
		
		if(updateTimer > 0)	return;

		updateTimer = 1.0f;			// ページロードを行わないタイマー(単位:秒)
		
		UpdateQuestButton();
	}
	
	void UpdatePresentButton()
	{
		// デバッグでエディタ上で隠れてる場合にエラー吐くのを防止
		if(presentButtonAnimation == null) return;
		
		if(TutorialCompletion.PlayFlag())
		{
			presentButtonAnimation.enabled = false;
		}
		else if(SaveDataManager.SaveData.updateFlag.Present)
		{
			presentButtonAnimation.enabled = true;
		}
		else
		{
			presentButtonAnimation.enabled = false;
		}
	}
	
	void UpdateQuestButton()
	{
		// チュートリアル中は
		if(TutorialCompletion.PlayFlag())
		{
			questButton01.SetActive(false);
			questButton02.SetActive(true);
			return;
		}
		
		// Quest states other than Update and Finish leave both buttons as they are.
		switch(GameDataManager.UpdateQuest())
		{
		case roc_quest_list.QuestUpdateState.Update:
			if(!questButton01.activeSelf) questButton01.SetActive(true);
			questButton02.SetActive(false);
			break;
		case roc_quest_list.QuestUpdateState.Finish:
			questButton01.SetActive(false);
			if(!questButton02.activeSelf) questButton02.SetActive(true);
			break;
		}
	}
	
	void UpdateGachaButton()
	{
		if(TutorialCompletion.PlayFlag())
		{
			buttonGacha.SetActive(false);
			return;
		}
		buttonGacha.SetActive(true);
		
		// Every frame this gathers the ids of the listed gacha items, and save data decides
		// whether any of them is new.
		tm_gacha_list_list[] displayItems = gachaList.GetDisplayItems();
		uint[] listId = new uint[displayItems.Length];
		
		for(int i=0; i < displayItems.Length; i++)
		{
			listId[i] = displayItems[i].Id;
		}
		
		this.SetActiveGachaNewButton(SaveDataManager.SaveData.gachaList.IsNewGacha(listId));
		displayItems = null;
		listId = null;
	}
	
	private void SetActiveGachaNewButton(bool flag)
	{
		// A disabled Animation component stops advancing, so the badge freezes when nothing is
		// new; Play is called only when the badge is not already running.
		gachaNewAnimation.enabled = flag;
		if(flag)
		{
			if(!gachaNewAnimation.isPlaying)
			{
				gachaNewAnimation.Play();
			}
		}
	}
	
	private void ReqUpdateFlag()
	{
		ReqGetUpdateFlagInfo req = TalroraNetCommand.REQ_GET_UPDATE_FLAG_INFO.ToRequest() as ReqGetUpdateFlagInfo;
		// Errors and empty responses are ignored. The present flag is overwritten in both
		// directions, but the friend flag can only be set here. The badge is refreshed even when
		// the result object is missing.
		req.Connect((bool IsError, TalroraNetResponse response) =>
			{
				if(IsError || response == null) return;
                //@Caution 遷移する時にバッチが届くと死ぬので生存確認
				if(bDestroy) return;
				
				roc_update_flag_info res = response.Result[ServerClassCode.roc_update_flag_info] as roc_update_flag_info;
				if(res != null)
				{
					SaveDataManager.SaveData.updateFlag.Present = (res.present_flag != 0) ? true : false;
					if(res.friend_flag != 0)
					{
						// フレンドのバッチが送られてきたときはtrueのみ対応、falseはフレンド一覧でのアイコンから動く
						SaveDataManager.SaveData.updateFlag.Friend = true;
					}
					
					SaveDataManager.Save();
				}
				
				friendBadge.enabled = SaveDataManager.SaveData.updateFlag.Friend;
			});
	}
	
	private void UpdateHarvestButton()
	{
			//収穫ボタンの切り替え
			UISprite plantSprite = GameObject.Find("button_Seed/Background").GetComponent<UISprite>();
			UISprite harvestSprite = GameObject.Find("button_Seed2/Background").GetComponent<UISprite>();
			UIButtonMessage plantButton = harvestButton01.GetComponent<UIButtonMessage>();
			UIButtonMessage harvestButton = harvestButton02.GetComponent<UIButtonMessage>();
			GameObject plantLockObj = GameObject.Find("button_Seed/Unlock");
			GameObject harvestLockObj = GameObject.Find("button_Seed2/Unlock");
			
			UISprite ticketWateringSprite = GameObject.Find("button_TicketHarvest/Background").GetComponent<UISprite>();
			UIButtonMessage ticketWateringButton = ticketHarvestButton.GetComponent<UIButtonMessage>();
			GameObject ticketWateringLockObj = GameObject.Find("button_TicketHarvest/Unlock");
			
			if(GameDataManager.TownInfo.level >=20)
			{
				plantSprite.spriteName = "bt_Plant";
				harvestSprite.spriteName = "bt_Harvest";
				
				plantButton.enabled = true;
				harvestButton.enabled = true;
				
				plantLockObj.SetActive(false);
				harvestLockObj.SetActive(false);
				
				ticketWateringSprite.spriteName = "bt_TiHarvest";
				
				ticketWateringButton.enabled = true;
				ticketWateringLockObj.SetActive(false);
				
			}
			else
			{
				plantSprite.spriteName = "bt_Plant_Lock";
				harvestSprite.spriteName = "bt_Harvest_Lock";
				
				plantButton.enabled = false;
				harvestButton.enabled = false;
				
				plantLockObj.SetActive(true);
				harvestLockObj.SetActive(true);
				
				ticketWateringSprite.spriteName = "bt_TiHarvest_Lock";
				
				ticketWateringButton.enabled = false;
				ticketWateringLockObj.SetActive(true);
			}
	}

	

	//ここから先はハーベスとボタンのアニメーション。
	private void objAnimationPlay(GameObject obj, string str, float speed, float length)
	{
		obj.animation[str].speed = speed;
		obj.animation[str].time  = length;
		obj.animation.Play();
	}

	/// <summary>
	/// Gives the news, present and friend-list buttons the same speed and start time.
	/// </summary>
	private void ButtonInAnimation(float speed, float length)
	{
		objAnimationPlay(buttonNews, "UI_Button_Left_N", speed, length);
		objAnimationPlay(buttonPresent, "UI_Button_Left_P", speed, length);
		objAnimationPlay(buttonFriend_List, "UI_Button_Left_F", speed, length);
	}
	
	private void MenuUpDown()
	{
		oldMenuY=menuUp.transform.localPosition;	
	}

	/// <summary>
	/// Sets the harvest buttons to the last frame of their forward clips, as OnClickHide does.
	/// </summary>
	public void HarvestMove()
	{
		objAnimationPlay(harvestButton01, "UI_Button_Seed01", 1, harvestButton01.animation["UI_Button_Seed01"].length);
		objAnimationPlay(harvestButton02, "UI_Button_Seed02", 1, harvestButton02.animation["UI_Button_Seed02"].length);
		objAnimationPlay(ticketHarvestButton, "UI_Button_TicketHarvest", 1, ticketHarvestButton.animation["UI_Button_TicketHarvest"].length);
	}

}
