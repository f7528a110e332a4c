/*
 * Drives the friend list scene. On start it either fetches the friend list and the friend action
 * list again from the server, when the saved Friend update flag is set, or builds the view
 * straight from current data, and then plays an intro animation chosen by whether any entries
 * exist. The nested FrindListScrollView gathers entries from the server friend list and from saved
 * friend records, skipping saved records whose player id is already listed, and instantiates one
 * list item per entry. The button handlers refresh the list from Twitter, Facebook or Game Center,
 * open a random or chosen player's town, or open the invitation scene. The static lastSeq and
 * selectedItemIndex outlive the component, so a return to this scene reopens the history or search
 * panel and scrolls back to the last centred friend.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Talrora.Net;
using Talrora.Net.Cache;
using Talrora;
using MeldavelMC.Unity;

public class FriendList : MonoBehaviour
{
	/// <summary>
	/// Set by the request coroutines when a server call fails and read after each awaited step;
	/// UpdateFriendListRequest and Req reset it before or after use, and isError exposes it.
	/// </summary>
	private bool bError;

	/// <summary>
	/// Names the sub-panel to reopen the next time Start runs; Start consumes the value and sets it
	/// back to None.
	/// </summary>
	public enum LastSequence
	{
		None = 0,
		History,
		Search,
	}
	public ScrollViewController scrollViewController;
	public GameObject listItemPrefab;
	public GameObject friendHistoryPrefab;
	public GameObject friendSearchPrefab;
	public UISysFontLocalize localizeWindowLabel;
	public GameObject goGameCenterButton;
	public Animation anmFriendListTown;

	public GameObject goWindow;
	public GameObject goBrackets;
	public GameObject goButtonSearch;

	public UISysFontLabel labelFriendNum;

	/// <summary>
	/// Created in Start, so every method that touches the list must run after Start.
	/// </summary>
	FrindListScrollView frindListScrollView;
	GameObject centeredFriendListItem;
	roc_player_list rocRandomPlayerIdList;
	/// <summary>
	/// Index of the item nearest the centre, rewritten by calcCenteredFriendListItem every frame;
	/// being static, it carries over a scene reload and makeFriendListView scrolls back to it.
	/// </summary>
	static int selectedItemIndex = 0;
	static LastSequence lastSeq = LastSequence.None;

	public static void ResetLastSeq()
	{
		lastSeq = LastSequence.None;
	}
	public static void SetLastSeq(LastSequence seq)
	{
		lastSeq = seq;
	}

	/// <summary>
	/// The search button is shown only for a nonzero invite flag; the cached server invite info is
	/// checked first, and the login player's flag is used when that cache is missing, of another
	/// type, or holds 0.
	/// </summary>
	void Awake()
	{
		// 招待フラグ取得
		int invite_flag = 0;
		TalroraNetCacheData cacheData = TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_invite_info);
		if (cacheData != null && cacheData is roc_invite_info)
		{
			invite_flag = (int)((roc_invite_info)cacheData).invite_flag;
		}
		// 招待フラグがクライアント取得データなら上書き（マイページで修正されたものを反映させる）
		if (invite_flag == 0)
		{
			invite_flag = GameDataManager.LoginPlayer.invite_flag;
		}
		
		goButtonSearch.SetActive(invite_flag != 0);
	}

	void Start()
	{
		// 町リストビュー作成
		frindListScrollView = new FrindListScrollView(this);
		// UI設定
		setupUI();

		// フレンドリスト情報がよみもなのでサーバから取ってくる
		if (SaveDataManager.SaveData.updateFlag.Friend)
		{
			// 一旦off
			SaveDataManager.SaveData.updateFlag.Friend = false;
			// The flag is cleared and saved before the request starts, so if the fetch fails the
			// next visit builds from the data already held instead of fetching again.
			SaveDataManager.Save();
			
			// リストビュー作る前にUI変更
			setupUIView();

			foreach (AnimationState state in anmFriendListTown)
			{
				state.speed = -1.0f;
			}
			
			// The scroll view was created a few lines earlier and holds no items yet, so this
			// branch plays Friend_NotHere and setupUIView shows the empty window until the fetch
			// finishes and playAnimation runs again.
			if (0 < frindListScrollView.itemList.Count)
			{
				anmFriendListTown.Play("Friend_Have");
			}
			else
			{
				anmFriendListTown.Play("Friend_NotHere");
			}

			foreach (AnimationState state in anmFriendListTown)
			{
				state.speed = 1.0f;
			}

			// The list is built and the animation replayed only if both requests succeed; on
			// failure the empty view stays as it is.
			StartCoroutine(UpdateFriendListRequest());
		}
		else
		{
			// フレンドリストをリストビューに追加
			makeFriendListView();
			// アニメーションスタート
			playAnimation();
		}

		// Reopens the panel the player left from. Clearing lastSeq afterwards means a later start
		// without SetLastSeq shows only the plain list.
		if (lastSeq == LastSequence.History)
		{
			OnClickFriendHistory();
		}
		else
		if (lastSeq == LastSequence.Search)
		{
			OnClickFriendSearch();
		}
		lastSeq = LastSequence.None;

		// Input stays blocked until the 0.5 s fade-in has finished.
		Fade.SharedInstance.In(0.5f, delegate{
			UICamera.allowInput = true;
		});
	}

	/// <summary>
	/// Runs the friend list request and then the friend action list request under a loading
	/// overlay. Either failure removes the overlay and stops without building the list, and every
	/// exit path leaves bError false.
	/// </summary>
	IEnumerator UpdateFriendListRequest()
	{
		SystematicLoading.Create();

		bError = false;

		yield return StartCoroutine(_ReqGetFriendList());

		if (bError)
		{
			SystematicLoading.Destroy();
			bError = false;
			yield break;
		}

		yield return StartCoroutine(_ReqGetFriendActionList());
		if (bError)
		{
			SystematicLoading.Destroy();
			bError = false;
			yield break;
		}

		SystematicLoading.Destroy();
		bError = false;
		// フレンドリストをリストビューに追加
		makeFriendListView();
		// アニメーションスタート
		playAnimation();
	}

	/// <summary>
	/// Polls the request once per frame until it finishes; on error it sets bError for the caller
	/// and skips GameDataManager.UpdateFriendList.
	/// </summary>
	IEnumerator _ReqGetFriendList()
	{
		ReqGetFriendList req = (ReqGetFriendList)TalroraNetCommand.REQ_GET_FRIEND_LIST.ToRequest();
		req.Connect();
		while (req.IsConnecting)
		{
			yield return null;
		}
		if (req.IsError)
		{
			bError = true;
			yield break;
		}
		
		GameDataManager.UpdateFriendList();
	}
	
	/// <summary>
	/// Same polling as _ReqGetFriendList. On success it updates the action list and then saves the
	/// latest friend history time, so the save happens only after a successful fetch.
	/// </summary>
	IEnumerator _ReqGetFriendActionList()
	{
		ReqGetFriendActionList req = (ReqGetFriendActionList)TalroraNetCommand.REQ_GET_FRIEND_ACTION_LIST.ToRequest();
		req.Connect();
		
		while (req.IsConnecting)
		{
			yield return null;
		}
		
		if (req.IsError)
		{
			bError = true;
			yield break;
		}
		
		GameDataManager.UpdateFriendActionList();
		// friendHistoryの新着を取得した最終時刻を保存
		SaveDataManager.SaveData.lastGetFriendHistoryTime = FriendHistory.GetLastTime();
		SaveDataManager.Save();
	}

	void Update()
    {
	}
	
	/// <summary>
	/// Plays a sound whenever a different item becomes the centred one during scrolling. Because
	/// makeFriendListView seeds centeredFriendListItem, a rebuild does not trigger the sound by
	/// itself.
	/// </summary>
	void LateUpdate()
	{
		GameObject current = calcCenteredFriendListItem();
		if (centeredFriendListItem != current)
		{
			MCDebug.Log("Centered FriendList item changed.");
			centeredFriendListItem = current;
			SoundPlayer.PlaySE(SoundPlayer.SE.SE05_010);
		}
	}
	
	void setupUI()
	{
	}
	
	/// <summary>
	/// Returns the item whose world x is closest to 0 and stores its index in selectedItemIndex as
	/// a side effect. The strict comparison keeps the earlier item on a tie. With items at x =
	/// -4.2, 0.3 and 4.5 it returns the second and sets index 1. With an empty list it returns null
	/// and leaves the index unchanged.
	/// </summary>
	GameObject calcCenteredFriendListItem()
	{
		GameObject result = null;
		
		for (int i = 0, count = frindListScrollView.itemList.Count; i < count; ++i)
		{
			FrindListScrollView.Item item = frindListScrollView.itemList[i];
			if (null == result || Mathf.Abs(item.goScrollListItem.transform.position.x) < Mathf.Abs(result.transform.position.x))
			{
				result = item.goScrollListItem;
				selectedItemIndex = i;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Rebuilds the list from scratch: server friends first, in GetDisplays order, then saved
	/// records, then all scene items are instantiated and the panel is scrolled to
	/// selectedItemIndex.
	/// </summary>
	public void makeFriendListView()
	{
		// 一旦クリア
		frindListScrollView.removeAllFriendInfo();
		// The count label stays empty when GameDataManager.FriendList is null.
		labelFriendNum.Text = string.Empty;

		// 現在の友達リストをセット
		if (GameDataManager.FriendList != null)
		{
			friend_info[] infos = GameDataManager.FriendList.GetDisplays();
			foreach (friend_info info in infos)
			{
				frindListScrollView.addFriendInfo(info, OnClickFriendTown);
			}

			labelFriendNum.Text = GameDataManager.FriendList.GetFriendCount() + "/" + GameDataManager.FriendList.MaxCount;
		}

		// 過去にツイートしている人がいたら分も出す
		int index = 0;
		// getFriendInfo is read with a rising index until it returns null. A player id that is
		// already listed is skipped, so a friend known from both the server and the save appears
		// once, with the server data.
		while(true)
		{
			SaveData_FriendList.Item friendInfo = SaveDataManager.SaveData.friendList.getFriendInfo(index++);
			
			if (null == friendInfo)
			{
				break;
			}

			if (frindListScrollView.IsContains(friendInfo.playerId))
			{
				continue;
			}

			frindListScrollView.addFriendInfo(friendInfo, OnClickFriendTown);
		}
		// インターフェース更新
		frindListScrollView.MakeList();

		if (frindListScrollView.itemList.Count > 0)
		{
			// Keeps an index from a longer earlier list in range; for example, index 7 with 3
			// items becomes 2.
			selectedItemIndex = Mathf.Clamp(selectedItemIndex, 0, frindListScrollView.itemList.Count - 1);
			
			UIDraggablePanel d = scrollViewController.GetComponent<UIDraggablePanel>();
			if (d != null)
			{
				// First cancels the panel's current offset, then shifts it 420 units left per
				// preceding item, so index 2 gives -840 on x.
				d.MoveRelative(-d.transform.localPosition);
				d.MoveRelative(new Vector3(-420 * selectedItemIndex, 0, 0));
			}
		}
		// Seeding this here stops LateUpdate from treating the rebuilt list as a change of centre.
		centeredFriendListItem = calcCenteredFriendListItem();

	}

	/// <summary>
	/// Also called from FriendListTown after a friend request is cancelled or refused, so the
	/// panels and the animation match the rebuilt list.
	/// </summary>
	public void playAnimation()
	{
		// UIに注文をつける
		setupUIView();

		// 他の町と画面を行き来したときの対策
		if (0 < frindListScrollView.itemList.Count)
		{
			anmFriendListTown.Play("Friend_Have");
		}
		else
		{
			anmFriendListTown.Play("Friend_NotHere");
		}
	}

	bool isAnimationPlaying(string animationName)
	{
		return anmFriendListTown.IsPlaying(animationName);
	}

	/// <summary>
	/// The brackets frame the list when there are entries, and the window replaces them when there
	/// are none; exactly one of the two is active.
	/// </summary>
	public void setupUIView()
	{
		if (0 < frindListScrollView.itemList.Count)
		{
			// フレンドが見つかった
			goWindow.SetActive(false);
			goBrackets.SetActive(true);
		}
		else
		{
			// フレンドが見つからなかった
			goBrackets.SetActive(false);
			goWindow.SetActive(true);
		}
	}

	void setFriendListActive(bool bActive)
	{
		scrollViewController.gameObject.SetActive(bActive);
	}

	public bool isError()
	{
		return bError;
	}

	/// <summary>
	/// Clears lastSeq so no panel reopens later, and restores Map.world from the save before fading
	/// to the main scene.
	/// </summary>
	public void OnClickBack()
	{
		lastSeq = LastSequence.None;
		Map.world = SaveDataManager.SaveData.lastWorld;

		Fade.SharedInstance.Out(0.5f, delegate{
			TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_GameMain");
		});
	}

	// ツイッターを押したときの処理
	public void OnClickTwitter()
	{
		// The overlay created here is destroyed in the Twitter callback, whether or not it reports
		// an error.
		SystematicLoading.Create();

		StartCoroutine(_ReqTwitter());
	}

	/// <summary>
	/// Clears the character, map and gacha asset caches one after another and forces a garbage
	/// collection before the Twitter friends request starts. On success it resets the selection to
	/// the first item, rebuilds the list and shows a popup whose OK enables input. On error only
	/// the overlay is removed.
	/// </summary>
	IEnumerator _ReqTwitter()
	{
		// 下の処理はサーバエラーに影響を及ぼすので、サーバエラーの処理が終わってから処理する
		// シーンが変わってしまい見れなくなってしまうので、キャッシュを消す
		yield return StartCoroutine(TalroraApp.SharedInstance.CharaAssetManager.ClearCacheAll());
		yield return StartCoroutine(TalroraApp.SharedInstance.MapAssetManager.ClearCacheAll());
		yield return StartCoroutine(TalroraApp.SharedInstance.GachaAssetManager.ClearCacheAll());
		
		// メモリを開放
		System.GC.Collect();

		TALRORATwitter.Create(TALRORATwitter.RequestType.GET_FRIENDS_ID, delegate(TALRORATwitter twitter)
		{
			SystematicLoading.Destroy();

			MCDebug.Log("clicked friend list of twitter.");

			if (twitter.isError())
			{
				MCDebug.Log("Update Twitter FriendList error.");
				return;
			}

			// リストビューを新しくする
			selectedItemIndex = 0;
			makeFriendListView();
			setupUIView();
			
			PopUpWindowFactory.CreateOk(string.Format(Localization.instance.Get("FRIENDLIST_011")), delegate{
				UICamera.allowInput = true;
			}
			);
		});
	}

   	// フェイスブックを押したときの処理
    public void OnClickFacebook()
	{
		SystematicLoading.Create();
		
		StartCoroutine(_ReqFacebook());
	}

	/// <summary>
	/// Same sequence as _ReqTwitter, using the Facebook friends request.
	/// </summary>
	IEnumerator _ReqFacebook()
	{
		// 下の処理はサーバエラーに影響を及ぼすので、サーバエラーの処理が終わってから処理する
		// シーンが変わってしまい見れなくなってしまうので、キャッシュを消す
		yield return StartCoroutine(TalroraApp.SharedInstance.CharaAssetManager.ClearCacheAll());
		yield return StartCoroutine(TalroraApp.SharedInstance.MapAssetManager.ClearCacheAll());
		yield return StartCoroutine(TalroraApp.SharedInstance.GachaAssetManager.ClearCacheAll());
		
		// メモリを開放
		System.GC.Collect();
		
		TALRORAFacebook.Create(TALRORAFacebook.RequestType.GET_FRIENDS, delegate(TALRORAFacebook facebook)
		{
            SystematicLoading.Destroy();

			MCDebug.Log("clicked friend list of facebook.");

			if (facebook.isError())
			{
				MCDebug.Log("Update Facebook FriendList error.");
				return;
			}

			// リストビューを新しくする
			selectedItemIndex = 0;
			makeFriendListView();
			setupUIView();
			
			PopUpWindowFactory.CreateOk(string.Format(Localization.instance.Get("FRIENDLIST_011")), delegate{
				UICamera.allowInput = true;
			}
			);
		});
    }

   	// ゲームセンターを押したときの処理
    public void OnClickGameCenter()
	{
		// Handles the result the same way as the Twitter and Facebook paths, but does not clear
		// the asset caches first.
		SystematicLoading.Create();
		TALRORAGameCenter.Create(TALRORAGameCenter.RequestType.GetFriends, delegate(TALRORAGameCenter gameCenter)
		{
            SystematicLoading.Destroy();

			MCDebug.Log("clicked friend list of GameCenter.");

			if (gameCenter.isError())
			{
				MCDebug.Log("Update GameCenter FriendList error.");
				return;
			}

			// リストビューを新しくする
			selectedItemIndex = 0;
			makeFriendListView();
			setupUIView();
			
			PopUpWindowFactory.CreateOk(string.Format(Localization.instance.Get("FRIENDLIST_011")), delegate{
				UICamera.allowInput = true;
			}
			);
		});
    }

	public void OnClickRandom()
	{
		// Asks for one random player id; goToRandomPlayerTown runs when the request completes.
		MeldavelMC.Unity.MCCoroutineObject.ExecCoroutine(Req_GetRandomPlayerId(1, goToRandomPlayerTown));
	}
	
	/// <summary>
	/// Clears rocRandomPlayerIdList and sends the request with the given count. On success it reads
	/// the player list from the network cache and calls the callback; on error it stops before the
	/// callback.
	/// </summary>
	IEnumerator Req_GetRandomPlayerId(int randomPlayerIdCount, Action didConnectionCompletedDelegate = null)
	{
		MCDebug.Log("Req_GetRandomPlayerId(start).");
		
		rocRandomPlayerIdList = null;
		
		ReqGetRandomPlayerId req = (ReqGetRandomPlayerId)TalroraNetCommand.REQ_GET_RANDOM_PLAYER_ID.ToRequest();
		req.count = randomPlayerIdCount;
		
		yield return StartCoroutine(Req(req));
		
		if (bError)
		{
			yield break;
		}
		
		rocRandomPlayerIdList = (roc_player_list)TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_player_list);

		if (didConnectionCompletedDelegate != null)
		{
			didConnectionCompletedDelegate();
		}
		
		MCDebug.Log("Req_GetRandomPlayerId(end).");
	}

	/// <summary>
	/// Each failure case (error flag, missing list, empty list) shows the same FRIENDLIST_022 popup
	/// and enables input again on OK.
	/// </summary>
	void goToRandomPlayerTown()
	{
		// retryしないでランダムでタウンチェックはしないがわが正しい処理
		if (isError())
		{
			PopUpWindowFactory.CreateOkLocalize("FRIENDLIST_022", delegate{
				UICamera.allowInput = true;
			}
			);
			return;
		}
		
		// エラー処理
		if (null == rocRandomPlayerIdList)
		{
			MCDebug.Log("rocRandomPlayerIdList is null.");
			PopUpWindowFactory.CreateOkLocalize("FRIENDLIST_022", delegate{
				UICamera.allowInput = true;
			}
			);
			return;
		}
		// エラー処理
		int randomPlayerIdCount = rocRandomPlayerIdList.roc_player_simple_info.Length;
		if (0 >= randomPlayerIdCount)
		{
			MCDebug.Log("rocRandomPlayerIdList is empty.");
			PopUpWindowFactory.CreateOkLocalize("FRIENDLIST_022", delegate{
				UICamera.allowInput = true;
			}
			);
			return;
		}
		
		// ランダムIndex
		int index = UnityEngine.Random.Range(0, randomPlayerIdCount);
		UInt32 playerId = rocRandomPlayerIdList.roc_player_simple_info[index].player_id;
		MCDebug.Log("goToRandomPlayerTown:random index=" + index + ",randomPlayerIdCount=" + randomPlayerIdCount);
		
		UICamera.allowInput = false;
		// Passes the target id and this scene's name so the loading scene knows whose town to load
		// and where to return.
		Fade.SharedInstance.Out(0.5f, delegate{
			System.Collections.Hashtable option = new System.Collections.Hashtable();
			option[Loading_FriendGameData.OptionKeyTargetPlayerId] = playerId;
			option[Loading_FriendGameData.OptionKeyReturnScene] = Application.loadedLevelName;
			TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_LoadingFriendGameData", option);
		});
	}

	/// <summary>
	/// Generic request poller; bError is reset first so an earlier failure cannot leak into this
	/// result.
	/// </summary>
	IEnumerator Req(ReqApiBase req)
	{
		bError = false;
		
		req.Connect();
		while (req.IsConnecting)
		{
			yield return null;
		}
		if (req.IsError)
		{
			bError = true;
			yield break;
		}
	}

	// 	招待
	public void OnClickInvitation()
	{
		// Input stays locked through the fade on success and is unlocked only when the request
		// fails.
		UICamera.allowInput = false;

		// 現在の招待情報情報を取得
		SystematicLoading.Create();

		ReqGetInviteInfo req = TalroraNetCommand.REQ_GET_INVITE_INFO.ToRequest() as ReqGetInviteInfo;
		req.Connect(delegate(bool IsError, TalroraNetResponse res) {
			SystematicLoading.Destroy();
			if (IsError)
			{
				// エラーが出た場合は何もしない
				UICamera.allowInput = true;
				return;
			}

			// 招待画面に画面遷移
			Fade.SharedInstance.Out(0.5f, delegate{
				TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_FriendInvitation");
			});
			
		});
	}
	
	/// <summary>
	/// Scroll view callback for a tapped entry; it loads that entry's town with this scene as the
	/// return target.
	/// </summary>
	public void OnClickFriendTown(FrindListScrollView.Item item)
	{
		UICamera.allowInput = false;
		
		Fade.SharedInstance.Out(0.5f, delegate{
			System.Collections.Hashtable option = new System.Collections.Hashtable();
			option[Loading_FriendGameData.OptionKeyTargetPlayerId] = item.playerId;
			option[Loading_FriendGameData.OptionKeyReturnScene] = Application.loadedLevelName;
			TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_LoadingFriendGameData", option);
		});
	}

	/// <summary>
	/// Instantiates the history panel as a child of this object; Start calls it when lastSeq is
	/// History.
	/// </summary>
	void OnClickFriendHistory()
	{
		GameObject goFriendHistory;
		goFriendHistory = Instantiate(friendHistoryPrefab) as GameObject;
		goFriendHistory.transform.parent = transform;
		goFriendHistory.transform.localPosition = new Vector3(0, 0, -50f);

	}

	/// <summary>
	/// Instantiates the invite code search panel the same way; Start calls it when lastSeq is
	/// Search.
	/// </summary>
	void OnClickFriendSearch()
	{
		GameObject goFriendSearch;
		goFriendSearch = Instantiate(friendSearchPrefab) as GameObject;
		goFriendSearch.transform.parent = transform;
		goFriendSearch.transform.localPosition = new Vector3(0, 0, -50f);
	}
	
	/// <summary>
	/// Keeps entry data apart from scene objects. addFriendInfo only appends Item records and
	/// MakeList turns the whole itemList into list items, so changes appear only after MakeList.
	/// </summary>
	public class FrindListScrollView
	{
		public delegate void OnClickItemDelegate(Item item);

		/// <summary>
		/// Extends a saved friend record with the server friend_info (left unset for entries from
		/// save data), the click callback and the list object that MakeList creates.
		/// </summary>
		public class Item : SaveData_FriendList.Item
		{
			public friend_info friendInfo;
			public OnClickItemDelegate Delegate;
			public GameObject goScrollListItem;
		}

		FriendList friendList;
		public List<Item> itemList = new List<Item>();
		
		public FrindListScrollView(FriendList list)
		{
			friendList = list;
		}

		/// <summary>
		/// Linear scan by player id, used to drop saved records that duplicate server entries.
		/// </summary>
		public bool IsContains(uint player_id)
		{
			foreach (Item item in itemList)
			{
				if (item.playerId == player_id)
				{
					return true;
				}
			}
			return false;
		}
		
		// セーブデータから取得したデータ分の追加
		public void addFriendInfo(SaveData_FriendList.Item friendInfo, OnClickItemDelegate del)
		{
			// Copies every Twitter, Facebook and Game Center id and name, so that MakeList can
			// prefer a social display name.
			Item item = new Item();
			item.playerId = friendInfo.playerId;
			item.playerName = friendInfo.playerName;
			item.townLevel = friendInfo.townLevel;
			item.twitterId = friendInfo.twitterId;
			item.twitterDisplayName = friendInfo.twitterDisplayName;
			item.facebookId = friendInfo.facebookId;
			item.facebookDisplayName = friendInfo.facebookDisplayName;
			item.gameCenterId = friendInfo.gameCenterId;
			item.gameCenterDisplayName = friendInfo.gameCenterDisplayName;
			item.Delegate = del;
			
			itemList.Add (item);
		}
		
		// サーバーから取得したデータ分の追加
		public void addFriendInfo(friend_info friendInfo, OnClickItemDelegate del)
		{
			Item item = new Item();
			item.playerId = friendInfo.target_player_id;
			item.playerName = friendInfo.target_name;
			item.townLevel = friendInfo.town_lv;
			
			// friendInfo is stored only on server entries; FriendListTown needs it to show request
			// state and the new marker.
			item.friendInfo = friendInfo;
			item.Delegate = del;
			
			itemList.Add (item);
		}

		public void MakeList()
		{
			// リストビューを初期化
			friendList.scrollViewController.RemoveAllItem();
			friendList.scrollViewController.selectDelegate = OnClickList;
			
			for (int i = 0, count = itemList.Count; i < count; ++i)
			{
				GameObject go = Instantiate(friendList.listItemPrefab) as GameObject;
				
				string DisplayName ;
				// Display name order is Facebook, then Twitter, then Game Center, then player
				// name. The first non-null value wins, so an empty string still takes priority.
				if (itemList[i].facebookDisplayName != null)
				{
					DisplayName = itemList[i].facebookDisplayName;
				}
				else
				if (itemList[i].twitterDisplayName != null)
				{
					DisplayName = itemList[i].twitterDisplayName;
				}
				else
				if (itemList[i].gameCenterDisplayName != null)
				{
					DisplayName = itemList[i].gameCenterDisplayName;
				}
				else
				{
					DisplayName = itemList[i].playerName;
				}
				
				FriendListTown listTown = go.GetComponent<FriendListTown>();
				listTown.Init(
					DisplayName,
					itemList[i].townLevel,
					itemList[i].friendInfo,
					friendList);
				friendList.scrollViewController.AddItem(go);
				itemList[i].goScrollListItem = go;
			}
			
			// リストビューに項目を追加完了を通知
			friendList.scrollViewController.UpdateList();
		}
		
		/// <summary>
		/// Clears data only; the old scene items remain until MakeList removes them.
		/// </summary>
		public void removeAllFriendInfo()
		{
			itemList.Clear();
		}

		/// <summary>
		/// The index refers to itemList; the stored delegate is OnClickFriendTown for every entry
		/// this scene adds.
		/// </summary>
		void OnClickList(int index)
		{
			MCDebug.Log("index="+index);

			if (itemList[index].Delegate != null)
			{
				itemList[index].Delegate(itemList[index]);
			}
		}
		
	}
}
