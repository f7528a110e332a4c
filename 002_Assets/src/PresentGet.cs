/*
 * Runs the present screen and holds the shared present list that PresentGetItem updates. The list
 * is a static field filled from the network cache after a present-list request, so it outlives any
 * single screen instance. Static helpers format ages and titles and record player-sent presents
 * into the save data's log. The screen toggles between receivable presents, built from that list,
 * and a history built from the saved log, rebuilding its scroll view each time. Rows report back
 * through OnClickItem, asking either to destroy the screen or to redraw the current list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Talrora;
using Talrora.Net;
using Talrora.Net.Cache;
using MeldavelMC.Unity;

/// <summary>
/// プレゼントもらう
/// </summary>
public class PresentGet : MonoBehaviour
{
    public GameObject listItemDisPrefab;
    public GameObject listItemNormalPrefab;
    public GameObject listItemSpPrefab;
	
	public UISysFontLabel labelTitle;
	public UISysFontLabel labelNothing;
    public UISprite spriteButtonHistory;
	
	public ScrollViewController scrollViewController;
    public GameObject goNothing;
	
    /// <summary>
    /// Shared by every instance and the static helpers; null until InitList runs or Start assigns
    /// an empty list, which GetPresentCount and MakePresentList both handle.
    /// </summary>
    private static List<present_info> presentList;
    private bool bDisplayHistory;

    public GameObject[] goRewardButtons;

    public static void ReqPresentList()
    {
		var req = TalroraNetCommand.REQ_GET_PRESENT_LIST.ToRequest() as ReqGetPresentList;
		// Errors are dropped without notice, leaving presentList as it was.
		req.Connect(( IsError, res ) => {
			if(IsError){
				return;
			}
			InitList();
		});
    }

    public static void InitList()
    {
		// Reads the response a completed present-list request left in the net cache, so it must
		// run after such a request succeeds; the array is copied into a new list that replaces the
		// old one.
		roc_present_list n = TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_present_list) as roc_present_list;
		presentList = new List<present_info>(n.roc_present_info);
    }

    public static int GetPresentCount()
    {
        if (presentList == null)
        {
            return 0;
        }
        return presentList.Count;
    }

    public static void RemoveItem(present_info item)
    {
        presentList.Remove(item);
        // The save-data present flag follows the remaining count, so removing the last present
        // clears it and the next Start skips the fetch.
        SaveDataManager.SaveData.updateFlag.Present = GetPresentCount() != 0;
        SaveDataManager.Save();
    }

    public static string GetTimeMessage(uint _time)
    {
        // Elapsed seconds since the given server time: over 86400 gives whole days, over 3600
        // whole hours, otherwise minutes. For example 90000 gives 1 day, 7200 gives 2 hours, and
        // exactly 3600 falls to the minute branch as 60.
        uint difference = (uint)MCSystem.GetUnixTimeServerTime() - _time;

        if (difference > 86400)
        {
            return string.Format(Localization.instance.Get("PRESENTGET_008"), difference / 86400);
        }
        else if (difference > 3600)
        {
            return string.Format(Localization.instance.Get("PRESENTGET_006"), difference / 3600);
        }
        else
        {
            return string.Format(Localization.instance.Get("PRESENTGET_007"), difference / 60);
        }
    }

    /// <summary>
    /// These three types come from another player; they show the sender's name and are the only
    /// types AddPresentLog records.
    /// </summary>
    public static bool IsDisplayPlayerName(present_info info)
    {
        return
            info.type == (uint)PresentType.PV_RETURN ||
            info.type == (uint)PresentType.PV_PRESENT ||
            info.type == (uint)PresentType.SP_COIN_REWARD_ITEM;
    }

    public static void AddPresentLog(present_info info)
    {
        if (
            info.type == (uint)PresentType.PV_RETURN ||
            info.type == (uint)PresentType.PV_PRESENT ||
            info.type == (uint)PresentType.SP_COIN_REWARD_ITEM)
        {
            // Only player-sent presents reach the saved history log; other types are received
            // without an entry.
            SaveDataManager.SaveData.presentLog.AddPresentLog(
                info.target_player_id, info.get_time, info.target_name,
                info.get_ticket, info.get_money, info.get_exp,
                info.get_item_template_id, info.get_item_count);
            SaveDataManager.Save();
        }
    }

    public static string PresentTitle(present_info info)
    {
        switch ((PresentType)info.type)
        {
            case PresentType.SP_MODE_CLEAR_REWARD:
                return string.Format(Localization.instance.Get("PRESENTGET_017"));
            case PresentType.PV_RETURN:
                return string.Format(Localization.instance.Get("PRESENTGET_018"), info.target_name);
            case PresentType.PV_PRESENT:
                return string.Format(Localization.instance.Get("PRESENTGET_019"), info.target_name);
            case PresentType.RESERVE_COIN_REWARD_ITEM:
            case PresentType.REAL_COIN_REWARD_ITEM:
                // Item names are looked up by template id as eight upper-case hex digits, e.g. 255
                // becomes ITEM_NAME_000000FF.
                return string.Format(
                    Localization.instance.Get("PRESENTGET_020"),
                    Localization.instance.Get("ITEM_NAME_" + info.get_item_template_id.ToString("X8")));
            case PresentType.SP_COIN_REWARD_ITEM:
                return string.Format(Localization.instance.Get("PRESENTGET_009"), info.target_name);
            case PresentType.SP_GACHA_LIMIT_REDUCE_PIECE_COIN:
            case PresentType.SP_GACHA_RESET_LIMIT_QUEST_COMPLETE:
            case PresentType.SP_GACHA_RESET_LIMIT_WEEK_TWITTER:
            case PresentType.SP_GACHA_RESET_LIMIT_WEEK_PAYMENT:
            case PresentType.SP_GACHA_RESET_LIMIT_WEEK_STORY_END:
            case PresentType.SP_GACHA_RESET_LIMIT_CREATE_SKILL:
            case PresentType.SP_GACHA_RESET_LIMIT_EQUIP_SKILL:
            case PresentType.SP_GACHA_RESET_LIMIT_FRIEND_EQUIP_SKILL:
            case PresentType.SP_GACHA_RESET_LIMIT_LINGERING_SOUL:
                
                // Takes the first positive reward in the order ticket, money, exp, item, ticket
                // piece; with none, the title is formatted with an empty string.
                string reward = string.Empty;
                if( info.get_ticket > 0){
                    reward = string.Format(Localization.instance.Get("GACHA_011"), info.get_ticket);
                }else if( info.get_money > 0){
                    reward = string.Format(Localization.instance.Get("GACHA_010"), info.get_money);
                }else if( info.get_exp > 0){
                    reward = string.Format(Localization.instance.Get("GACHA_012"), info.get_exp);
                }else if( info.get_item_template_id > 0 ){
                    reward = Localization.instance.Get("ITEM_NAME_" + info.get_item_template_id.ToString("X8"));
                }else if( info.get_ticket_piece > 0 ){
                    reward = string.Format(Localization.instance.Get("GACHA_013"), info.get_ticket_piece);
                }
                return string.Format(Localization.instance.Get("PRESENTGET_020"), reward);
                
            default:
                // Other types use a per-comment title key with the id as three hex digits, e.g. 10
                // gives PRESENTTITLE_00A.
                return Localization.instance.Get("PRESENTTITLE_" + info.comment_id.ToString("X3"));
        }
    }

    private void Awake()
    {
		// Adds a collider the size of the screen, with zero depth, to this object at runtime.
		BoxCollider box = gameObject.AddComponent<BoxCollider>();
        box.size = new Vector3(MCCameraResizer2D.ScreenSize.x, MCCameraResizer2D.ScreenSize.y, 0f);
		
		// The level-up handler blocks input; OnDestroy removes it so the static delegate stops
		// calling a destroyed screen.
		GameDataManager.LevelupDelegate += OnLevelUp;
        UICamera.allowInput = false;
    }

    private void Start()
    {
        bDisplayHistory = false;
		// When the save flag says presents may be waiting, the list is drawn from whatever
		// presentList already holds and then refetched; otherwise no request is made and an empty
		// list is shown.
		if(SaveDataManager.SaveData.updateFlag.Present)
		{
			Init();
			
	    	SystematicLoading.Create();
			// ReqAndMakeList restores input and runs this callback even on error, so the loading
			// indicator is always removed.
			this.ReqAndMakeList( ( ) =>
			{
				SystematicLoading.Destroy();
			});
		}
		else
		{
			presentList = new List<present_info>();
	        Init();
	        UICamera.allowInput = true;
		}
    }

    private void OnDestroy()
    {
		GameDataManager.LevelupDelegate -= OnLevelUp;
    }

    private void OnLevelUp()
    {
        UICamera.allowInput = false;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init()
    {
        if (bDisplayHistory == true)
        {
            labelTitle.Text = Localization.instance.Get("PRESENTGET_012");	//受け取った履歴
            labelNothing.Text = Localization.instance.Get("PRESENTGET_016");	//まだ受け取ったことがない
            spriteButtonHistory.spriteName = ("cockp008");
            MakeHistoryList();
        }
        else
        {
            labelTitle.Text = Localization.instance.Get("PRESENTGET_005");	//もらう
            labelNothing.Text = Localization.instance.Get("PRESENTGET_015");	//もらえるものはない
            spriteButtonHistory.spriteName = ("PresentGets_Btn01");
            MakePresentList();
        }
        spriteButtonHistory.MakePixelPerfect();

        // Reward buttons show only when the player's reward flag is nonzero and either Tapjoy is
        // enabled and configured or the device language is Japanese, matching the two branches
        // OnClickReward can take.
        bool isRewardEnable =
            GameDataManager.PlayerInfo.reward_flag != 0 &&
            ((TapjoyPlugin.IsEnable && ClientDefine.IsUseTapjoy) || // Tapjoyが有効・IOSであれば
            NCLanguageHelper.GetCurrentLanguage() == NCLanguage.Japanese); // 広告が存在するか
        foreach ( GameObject go in this.goRewardButtons)
        {
            go.SetActive(isRewardEnable);	
        }
    }

    /// <summary>
    /// 受け取り済み
    /// </summary>
    private void MakeHistoryList()
    {
        scrollViewController.RemoveAllItem();

        // Sorting a copy keeps the saved log order; comparing b minus a puts the newest get_time
        // first.
        List<PresentLog.Item> workLog = new List<PresentLog.Item>(SaveDataManager.SaveData.presentLog.GetList());
        workLog.Sort((PresentLog.Item a, PresentLog.Item b) =>
        {
            return b.get_time - a.get_time;
        });

        int i = 0;
        foreach (PresentLog.Item item in workLog)
        {
            GameObject go = Instantiate(listItemDisPrefab) as GameObject;
            go.name = "Item" + i;
            i++;

            PresentHistoryItem lcScript = go.GetComponent<PresentHistoryItem>();
            lcScript.Init(item);
            scrollViewController.AddItem(go);
        }

        scrollViewController.ResetPosition();
        goNothing.SetActive(scrollViewController.ItemCount <= 0);
    }

    /// <summary>
    /// 受け取り可能
    /// </summary>
    private void MakePresentList()
    {
        scrollViewController.RemoveAllItem();

        if (presentList == null)
        {
            return;
        }

        List<present_info> workPresentList = new List<present_info>(presentList);
        workPresentList.Sort((present_info a, present_info b) =>
        {
            return b.get_time - a.get_time;
        });

        int i = 0;
        foreach (present_info item in workPresentList)
        {
            GameObject go = Instantiate(listItemNormalPrefab) as GameObject;
            go.name = "Item" + i;
            i++;

            PresentGetItem lcScript = go.GetComponent<PresentGetItem>();
            lcScript.Init(item, OnClickItem);
            scrollViewController.AddItem(go);
        }

        scrollViewController.ResetPosition();
        goNothing.SetActive(scrollViewController.ItemCount <= 0);
    }

    // もらう or 受け取り済み を切り替える
    private void OnClickChangeType()
    {
        bDisplayHistory = !bDisplayHistory;
        Init();
    }

    // 報酬を貰う
    private void OnClickReward()
    {
        UICamera.allowInput = false;

        var req = TalroraNetCommand.REQ_ADD_REWARD_CHECK_COUNT.ToRequest();
        req.Connect(( IsError, res ) => {
	            // Started before the error check, so input returns one second later whether or not
	            // the request failed.
	            StartCoroutine(TapRewardReturn());
	            if (IsError)
	            {
	                return;
	            }

	            //APIの仕様上Analyticsへの送信は通信完了後に行う
	            if (ClientDefine.IsUseTapjoy && TapjoyPlugin.IsEnable) // Apple審査に影響が出ないよう、IOSの時はTapjoyを使用
	            {
	                if (GoogleAnalytics.instance && TutorialCompletion.PlayFlag() == false)
	                {
	                    GoogleAnalytics.instance.LogEvent("Present", "tap_reward");
	                }
	                TapjoyPlugin.SetUserID(GameDataManager.PlayerInfo.player_id.ToString());
	                TapjoyPlugin.ShowOffers();
	            }
	            else if( NCLanguageHelper.GetCurrentLanguage() == NCLanguage.Japanese )
	            {
	                if (GoogleAnalytics.instance && TutorialCompletion.PlayFlag() == false)
	                {
	                    GoogleAnalytics.instance.LogEvent("Present", "tap_reward");
	                }
	                UICamera.allowInput = false;
                    // Input is blocked again for the fade; the reward ads scene is pushed rather
                    // than replacing this scene.
                    Fade.SharedInstance.Out(0.5f, ( ) => {
		                TalroraApp.SharedInstance.SceneManager.PushScene("Scene_RewardAds");
	                });
	            }
			}
		);
    }

    private IEnumerator TapRewardReturn()
    {
        yield return new WaitForSeconds(1.0f);
        UICamera.allowInput = true;
    }
    
    /// <summary>
    /// 戻るボタン
    /// </summary>
    private void OnClickBack()
    {
        SaveDataManager.SaveData.updateFlag.Present = GetPresentCount() != 0;
        SaveDataManager.Save();

        MainMenuController.ReturnMainMenu();

        Destroy(gameObject);
    }

     private void OnClickReview()
    {
        SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
        UICamera.allowInput = false;

        //レビュー処理		
		var req = TalroraNetCommand.REQ_REVIEW_IOS.ToRequest() as ReqReviewIos;
		req.Connect(( IsError, res ) => {
			if(IsError){
				UICamera.allowInput = true;
				return;
			}
			// Both review flags are set locally, then the list is refetched, which also restores
			// input.
			Application.OpenURL(Localization.instance.Get("IOS_REVIEW_URL"));
			GameDataManager.PlayerInfo.is_review_ios = 1;
			GameDataManager.PlayerInfo.is_review_android = 1;
            this.ReqAndMakeList();
		});
    }
    
    /// <summary>
    /// プレゼントリストですよ
    /// </summary>
    private void ReqAndMakeList(System.Action callback = null)
    {
		var req = TalroraNetCommand.REQ_GET_PRESENT_LIST.ToRequest() as ReqGetPresentList;
		req.Connect(( IsError, res ) => {
			// Runs before the error check, so input and the callback come back on every outcome;
			// only success refreshes presentList and redraws the current mode.
			UICamera.allowInput = true;
			if( callback != null ){
				callback();
			}
			if(IsError){
				return;
			}
			InitList();
        	this.Init();
		});
    }
	
	/// <summary>
	/// リストアイテムがクリックされた時
	/// </summary>
	private void OnClickItem(PresentGetItem.SelectedType type)
	{
		switch(type)
		{
		case PresentGetItem.SelectedType.Destroy:
			UnityEngine.Object.Destroy(this.gameObject);
			break;
		case PresentGetItem.SelectedType.ResetList:
			// ResetList redraws whichever mode is showing; None is ignored.
			if (this.bDisplayHistory == true)
	        {
	            this.MakeHistoryList();
	        }
	        else
	        {
	            this.MakePresentList();
	        }
			break;
		}
	}
}
