/*
 * Runs the friend-town screen. Init fills name, level and experience from the network cache, then
 * activates the object and sets the present button, the friend-request button and the visit
 * record. Friend actions go through yes/no popups that block input, call the friend helpers, and
 * end in FriendRequestFinalize, which re-reads the friend list. Back returns to the scene stored
 * by OnLevelWasLoaded, or to the friend list by default. A random visit asks for one player id and
 * loads that player's town.
 */
using UnityEngine;
using System.Collections;

using Talrora;
using Talrora.Net;
using Talrora.Net.Cache;

public class FriendTown : MonoBehaviour 
{
	public GameObject friendPresentPrefab;
	public SimpleWorldSelect simpleWorldSelect;
	public UISysFontLabel labelName;
	public UISysFontLabel labelLevel;
	public UISysFontLabel labelExpPer;
	public UISlider sliderExp;
	public UISprite spritePresent;
	public UIButtonMessage buttonFriendRequest;
	public UISprite spriteFriendRequest;
	
	// フレンドデータ
	private roc_friend_player_info playerInfo;
	
	// フレンドリスト
	private roc_friend_list friendList;
	
	// 戻り先のシーン
	private static string returnScene = null;
	public static readonly string SceneOptionKey = "FriendTown_SceneOption";

	void Start()
	{
		// Kept inactive while Init fills the labels; Init activates it again partway through.
		this.gameObject.SetActive(false);
		this.Init();
	}
	
	void Init()
	{
		// Both this entry and the town info below must already be in the cache; Init does not
		// check for null.
		playerInfo = TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_friend_player_info) as roc_friend_player_info;
		
		friendList = GameDataManager.FriendList;
		
		// 名前は絵文字を使っているので使えない
		labelName.Text = playerInfo.player_name;
		labelName.FontName = string.Empty;
		
		labelLevel.Text = playerInfo.town_level.ToString();
		
		// 経験値表示
		roc_town_info townInfo = (roc_town_info)TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_town_info);
		// Example: base 100, next 300, experience 250 gives 150/200 = 0.75, shown as "75%"; the
		// 0.99 clamp keeps the bar short of full, and per is used only when the gap is positive.
		float nexNeedExp = townInfo.next_exp - townInfo.base_exp;
		float currentExp = townInfo.experience - townInfo.base_exp;
		float per = Mathf.Clamp(currentExp / nexNeedExp, 0.0f, 0.99f);
		if(nexNeedExp > 0)
		{
			labelExpPer.Text = ((int)(100.0f * per)) + "%";
			sliderExp.sliderValue = per;
		}
		else
		{
			labelExpPer.Text = "Max";
			sliderExp.sliderValue = 0;
		}
		
		// ここでオンにしないとIDで値がとれない
		this.gameObject.SetActive(true);
		
		UpdatePresentButton();
		
		simpleWorldSelect.Enable();
		
		//表示前にフレンド状態をチェックする
		UpdateFriendReqButton();
		SetVisit();
		
		if(GameMainManager.SharedInstance != null)
		{
			GameMainManager.SharedInstance.bEnableLoadObjects = true;
			// ObjectLoaded removes itself from the event after restoring camera control and input,
			// so it runs once per Init.
			GameMainManager.SharedInstance.ObjectLoadedEvent += ObjectLoaded;
		}
	}
	
	void ObjectLoaded()
	{
		CameraController.bFlag = true;
		UICamera.allowInput = true;
		
		GameMainManager.SharedInstance.ObjectLoadedEvent -= ObjectLoaded;
	}
	
	void OnClickBack()
	{
		// After the fade, the scene change is requested first, then the character cache and
		// watering grid are cleared.
		Fade.SharedInstance.Out(0.2f, delegate()
		{
			string sceneName = FriendTown.returnScene;
			if(string.IsNullOrEmpty(sceneName))
			{
				sceneName = "Scene_FriendList";
			}
			
			TalroraApp.SharedInstance.SceneManager.GoToScene(sceneName);
			CharaDataCacheManager.Clear();
			FriendWatering.ResetWateringGrid();
		});
	}
	
	void OnClickPresent()
	{
		// プレゼント送信済みならポップアップを出す（仕様じゃないと思うけど保険）
		if(playerInfo.is_send_present != 0)
		{
			PopUpWindowFactory.CreateOkLocalize("FRIENDTOWN_009");
			return;
		}
		
		// カメラの拡大を止める
		CameraController.bFlag = false;
		
		// The present window gets a reference back to this town, so it can reach
		// UpdatePresentButton.
		GameObject go = GameObject.Instantiate(friendPresentPrefab) as GameObject;
		go.transform.parent = this.transform;

		FriendSendPresent component = go.GetComponent<FriendSendPresent>();
		component.FriendTown = this;
	}
	
	void OnClickRandomFriend()
	{
		UICamera.allowInput = false;
		StartCoroutine(ReqRandomFriend());
	}
	
	void OnClickFriendRequest()
	{
		// フレンド申請しようと思ったら空きがねえよ
		if(!friendList.IsExistFree())
		{
			PopUpWindowFactory.CreateOkLocalize("FRIENDTOWN_012", delegate()
			{
				UICamera.allowInput = true;
			});
			return;
		}
		
		// ここで申請を出すよ
		System.Action okFunc = delegate() 
		{
			UICamera.allowInput = false;
			SystematicLoading.Create();
			FriendReqHelper.Application(playerInfo.player_id, playerInfo.player_name, this.FriendRequestFinalize);
		};
		System.Action cancelFunc = delegate() 
		{
			UICamera.allowInput = true;
		};
		PopUpWindowFactory.CreateYesNo(string.Format(Localization.instance.Get("FRIENDTOWN_011"), playerInfo.player_name), okFunc, cancelFunc);
	}
	
	void OnClickFriendKill()
	{
		System.Action okFunc = delegate() 
		{
			UICamera.allowInput = false;
			SystematicLoading.Create();
			FriendReqHelper.Kill(playerInfo.player_id, playerInfo.player_name, this.FriendRequestFinalize);
		};
		System.Action cancelFunc = delegate() 
		{
			UICamera.allowInput = true;
		};
		PopUpWindowFactory.CreateYesNo(string.Format(Localization.instance.Get("FRIENDTOWN_014"), playerInfo.player_name), okFunc, cancelFunc);
	}
	
	void OnClickFriendOk()
	{
		System.Action okFunc = delegate() 
		{
			UICamera.allowInput = false;
			SystematicLoading.Create();
			FriendReqHelper.Ok(playerInfo.player_id, playerInfo.player_name, this.FriendRequestFinalize);
		};
		System.Action cancelFunc = delegate() 
		{
			UICamera.allowInput = true;
		};
		PopUpWindowFactory.CreateYesNo(string.Format(Localization.instance.Get("FRIENDTOWN_016"), playerInfo.player_name), okFunc, cancelFunc);
	}
	
	void OnClickFriendReqAlready()
	{
		PopUpWindowFactory.CreateOk(string.Format(Localization.instance.Get("FRIENDTOWN_018"), playerInfo.player_name));
	}
	
	private void FriendRequestFinalize()
	{
		// 変更後の状態に切り替え
		friendList = GameDataManager.FriendList;
		// A player missing from the updated list gets status 0, which UpdateFriendReqButton maps
		// back to the request button.
		friend_info target = friendList.Get(playerInfo.player_id);
		if(target != null)
		{
			playerInfo.friend_status = target.status;
		}
		else
		{
			playerInfo.friend_status = 0;
		}
		
		UpdateFriendReqButton();

		UICamera.allowInput = true;
		SystematicLoading.Destroy();
	}
	
	/// <summary>
	/// The sprite only ever switches to the sent state; nothing here switches it back.
	/// </summary>
	public void UpdatePresentButton()
	{
		if(playerInfo.is_send_present != 0)
		{
			spritePresent.spriteName = "cockp008b";
		}
	}
	
	// ランダムで選んだフレンドにフレンド町へ飛ぶ処理
	private IEnumerator ReqRandomFriend()
	{
		UICamera.allowInput = false;
		SystematicLoading.Create();
		ReqGetRandomPlayerId req = TalroraNetCommand.REQ_GET_RANDOM_PLAYER_ID.ToRequest() as ReqGetRandomPlayerId;
		req.count = 1;
		req.Connect();
		// Polls once per frame until the request completes; an error or an empty list shows a
		// popup whose close restores input.
		while(req.IsConnecting)
		{
			yield return null;
		}
		
		if(req.IsError)
		{
			SystematicLoading.Destroy();
			PopUpWindowFactory.CreateOkLocalize("FRIENDLIST_022", delegate()
			{
				UICamera.allowInput = true;
			});
			yield break;
		}
		
		// 反映されたキャッシュの参照
		roc_player_list randomPlayerIdList = TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_player_list) as roc_player_list;
		if(randomPlayerIdList == null || randomPlayerIdList.roc_player_simple_info.Length <= 0)
		{
			SystematicLoading.Destroy();
			PopUpWindowFactory.CreateOkLocalize("FRIENDLIST_022", delegate()
			{
				UICamera.allowInput = true;
			});
			yield break;
		}
		
		// このプレイヤーのフレンド町に行きます
		int index = Random.Range(0, (int)randomPlayerIdList.roc_player_simple_info.Length);
		uint target_player_id = randomPlayerIdList.roc_player_simple_info[index].player_id;
		
		Fade.SharedInstance.Out(0.5f, ()=>
		{
			SystematicLoading.Destroy();
			System.Collections.Hashtable sceneOption = new System.Collections.Hashtable();
			sceneOption[Loading_FriendGameData.OptionKeyTargetPlayerId] = target_player_id;
			sceneOption[Loading_FriendGameData.OptionKeyReturnScene] = returnScene;
			TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_LoadingFriendGameData", sceneOption);
		});
	}
	
	private void UpdateFriendReqButton()
	{
		// Status 1 shows a grey icon that only reports the pending request, 2 offers
		// OnClickFriendOk, 3 offers OnClickFriendKill, and any other value offers a new request.
		if(playerInfo.friend_status == 1)
		{
			buttonFriendRequest.functionName = "OnClickFriendReqAlready";
			spriteFriendRequest.spriteName = "Icon_FriendRequest_Gray";
		}
		else if(playerInfo.friend_status == 2)
		{
			buttonFriendRequest.functionName = "OnClickFriendOk";
			spriteFriendRequest.spriteName = "Icon_FriendRequest";
		}
		else if(playerInfo.friend_status == 3)
		{
			buttonFriendRequest.functionName = "OnClickFriendKill";
			spriteFriendRequest.spriteName = "Icon_FriendRelease";
		}
		else
		{
			buttonFriendRequest.functionName = "OnClickFriendRequest";
			spriteFriendRequest.spriteName = "Icon_FriendRequest";
		}
	}
	
	private void SetVisit()
	{
		// Only status 3 adds the player to the visit record, which is saved immediately.
		if(playerInfo.friend_status != 3)
		{
			return;
		}
		
		SaveDataManager.SaveData.friendVisit.Add(playerInfo.player_id);
		SaveDataManager.Save();
	}
	
	void OnLevelWasLoaded(int level)
	{
		Hashtable sceneOption = TalroraApp.SharedInstance.SceneManager.sceneOptions;
		// Without the key, the previous return scene stays in place.
		if(sceneOption != null && sceneOption.ContainsKey(SceneOptionKey))
		{
			returnScene = sceneOption[SceneOptionKey] as string;
		}
	}
}
