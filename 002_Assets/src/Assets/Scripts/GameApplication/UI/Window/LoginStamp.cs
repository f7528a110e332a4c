//
//  駅スタンプラリー
//

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 駅スタンプラリー
/// </summary>
public class LoginStamp : MonoBehaviour
{
	#region Public-variables

	/// <summary>
	/// シーンパラメータのキー値
	/// </summary>
	public static readonly string SceneOptionKey = "LoginStampOptionKey";
	
	/// <summary>
	/// シーンオプション
	/// </summary>
	public enum SceneOption
	{
		DisplayNormal,	// 通常表示
		DisplayLogin,	// ログインボーナス表示
	};
	public SceneOption sceneOption { get; private set; }
	
	/// <summary>
	/// 取得予定報酬の情報
	/// </summary>
	public Talrora.Net.tm_login_bonus_info_list BonusInfo { get; private set; }
	
	/// <summary>
	/// 報酬アイテムテーブル
	/// </summary>
	public Talrora.Net.tm_login_bonus_item_info BonusItemInfo { get; private set; }
	
	/// <summary>
	/// アイテムサムネイル
	/// </summary>
	public UIAtlas ItemThumbnailAtlas {	get; private set; }
	
	/// <summary>
	/// オブジェクト
	/// </summary>
	public GameObject itemPrefab;
	public GameObject itemGetWindowPrefab;
	public GameObject itemWindowPrefab;
	public GameObject informationPrefab;
	public GameObject arrowUp;
	public GameObject arrowDown;
	public GameObject goButtonTickets;
	public GameObject goEffect;
	public UISysFontLabel labelDays;
	public UISysFontLabel labelTickets;
	public UISysFontLabel labelTicketsComplete;
	public UISysFontLabel labelEnd;
	public UISysFontLabel labelOfTime;
	public UISprite spriteTickets;
	public UIGrid grid;
	public UIDraggablePanel draggablePanel;
	public UIPanel panel;

	#endregion

	#region Private-variables

	/// <summary>
	/// リスト一覧
	/// </summary>
	private List<LoginStampItem> stampItems;
	
	/// <summary>
	/// 最大ログイン日数
	/// </summary>
	private int maxItemLoginCount = 0;
	
	/// <summary>
	/// アイテム一覧
	/// </summary>
	Talrora.Net.tm_login_bonus_item_info_list[] items;
	
	/// <summary>
	/// Fade In の終了判定
	/// </summary>
	private bool bFadeFinished = false;
	
	/// <summary>
	/// 開催フラグ
	/// </summary>
	private bool bOpen = false;
	
	/// <summary>
	/// レベルアップフラグ
	/// </summary>
	private bool bLevelup = false;
	
	#endregion
	
	#region Static

	/// <summary>
	/// ログインボーナスを表示するか
	/// </summary>
	/// <returns></returns>
	public static bool IsNeedDisplayLogin()
	{
		if (Talrora.GameDataManager.LoginBonusInfo == null) { return false; }
		if (Talrora.GameDataManager.LoginBonusInfo.login_bonus_flag == 0) { return false; }
		
		// ログインボーナスIDを取る
		Talrora.Net.tm_login_bonus_info bonus_info_table = TalroraApp.SharedInstance.ItemTemplateManager.Get<Talrora.Net.tm_login_bonus_info>();
		if (bonus_info_table == null) { return false; }
		Talrora.Net.tm_login_bonus_info_list bonus_info = bonus_info_table.Get((uint)Talrora.GameDataManager.LoginBonusInfo.bonus_id);
		if (bonus_info == null) { return false; }
		if (!bonus_info.IsOpen()) { return false; }
		return true;
	}

	#endregion

	#region Unity-callback

	void Awake()
	{
		// Input stays locked from here until StartProc or LoginProc re-enables it, so taps cannot
		// reach the list while the opening sequence is still running.
		UICamera.allowInput = false;
		// OnLevelUp sets this flag when GameDataManager raises LevelupDelegate. LoginProc reads it
		// after granting rewards to decide whether to request a level-up and leave for the
		// level-up scene.
		bLevelup = false;
		
		// 報酬アイテムテーブル初期化
		BonusItemInfo = TalroraApp.SharedInstance.ItemTemplateManager.Get<Talrora.Net.tm_login_bonus_item_info>();
		
		// ログインボーナス情報を取得
		Talrora.Net.tm_login_bonus_info bonus_info_table = TalroraApp.SharedInstance.ItemTemplateManager.Get<Talrora.Net.tm_login_bonus_info>();
		// If either the bonus table or the server's bonus info is missing, BonusInfo stays null,
		// and MakeList, SetFixedTexts, StartProc and OnClickTicket all return early or skip their
		// work.
		if (bonus_info_table != null && Talrora.GameDataManager.LoginBonusInfo != null)
		{
			BonusInfo = bonus_info_table.Get((uint)Talrora.GameDataManager.LoginBonusInfo.bonus_id);
		}
		
		// The handler is added to a static delegate, so OnDestroy must remove it again or the
		// delegate keeps calling this destroyed screen.
		Talrora.GameDataManager.LevelupDelegate += OnLevelUp;
	}
	
	void Start()
	{
		// リストを作成
		MakeList();
		
		// テキストの生成
		SetFixedTexts();
		
		// ボタンの表示制御
		SetActiveIfNeeds(arrowUp, false);
		// Both arrows start hidden, and Update decides each frame whether they should show.
		SetActiveIfNeeds(arrowDown, false);
		
		// 表示の初期化
		if (BonusInfo != null) { bOpen = BonusInfo.IsOpen(); }
		// bOpen is set before this first SetDisplay call, so that Update only calls SetDisplay
		// again when the open state actually changes.
		SetDisplay(bOpen);
		// Clearing the flag means IsNeedDisplayLogin returns false from now on, so the bonus
		// screen is not offered again for the same login.
		if (Talrora.GameDataManager.LoginBonusInfo != null) { Talrora.GameDataManager.LoginBonusInfo.login_bonus_flag = 0; }
		
		// アイテムサムネイルのアトラスの生成
		TalroraApp.SharedInstance.MapAssetManager.Load("Thm_Building_Atlas" + Talrora.ClientDefine.AssetBundleExtension, (bundle, isError) => {
			// On a load error ItemThumbnailAtlas stays null, and the thumbnail coroutines in
			// LoginStampItem and LoginStampInformation keep waiting for it.
			if (isError || bundle == null)
			{
				return;
			}
			
			GameObject go = Instantiate(bundle) as GameObject;
			this.ItemThumbnailAtlas = go.GetComponent<UIAtlas>();
		});
		
		// Fade In
		bFadeFinished = false;
		// StartProc polls bFadeFinished, so the reward sequence does not begin before the fade-in
		// has finished.
		Fade.SharedInstance.In(0.5f, () => {
			bFadeFinished = true;
		});
		
		// 開始の演出
		StartCoroutine(StartProc());
	}
	
	void OnDestroy()
	{
		Talrora.GameDataManager.LevelupDelegate -= OnLevelUp;
	}
	
	/// <summary>
	/// レベルアップ通知
	/// </summary>
	void OnLevelUp()
	{
		bLevelup = true;
	}

	/// <summary>
	/// IsOpen is checked every frame, so the screen switches to the ended layout if the event
	/// period ends while the screen is open.
	/// </summary>
	void Update()
	{
		// 開催中かどうか
		if (BonusInfo != null && bOpen != BonusInfo.IsOpen())
		{
			bOpen = BonusInfo.IsOpen();
			SetDisplay(bOpen);
		}
		
		// 矢印ボタン
		if (grid == null || panel == null || draggablePanel == null || draggablePanel.scale.y <= 0.0f)
		{
			// A draggable panel with scale.y at 0 or below is treated as not scrollable; LoginProc
			// sets it to 0 while its sequence runs.
			SetActiveIfNeeds(arrowUp, false);
			SetActiveIfNeeds(arrowDown, false);
			return;
		}

		Bounds bb = draggablePanel.bounds;
		Vector4 vrange = panel.clipRange;
		// clipRange holds the centre in x and y and the size in z and w. For example, y = 0 and w
		// = 400 give a visible band from -200 to 200, and content whose top reaches 250 shows the
		// up arrow.
		SetActiveIfNeeds(arrowUp, bb.max.y > (vrange.y + (vrange.w / 2.0f)));
		SetActiveIfNeeds(arrowDown, bb.min.y < (vrange.y - (vrange.w / 2.0f)));
	}
	
	#endregion

	#region Function

	/// <summary>
	/// 表示非表示の制御
	/// </summary>
	/// <param name="go"></param>
	/// <param name="flag"></param>
	private void SetActiveIfNeeds(GameObject go, bool flag)
	{
		if (go == null) { return; }
		// The check compares activeInHierarchy, so an object hidden only because its parent is
		// inactive already counts as hidden when flag is false.
		if (go.activeInHierarchy == flag) { return; }
		go.SetActive(flag);
	}

	/// <summary>
	/// リストを作る
	/// </summary>
	private void MakeList()
	{
		if (BonusInfo == null) { return; }
		if (BonusItemInfo == null) { return; }
		
		// ログインボーナス情報を取得
		Talrora.Net.roc_login_bonus_info info = Talrora.GameDataManager.LoginBonusInfo;
		if (info == null) { return; }
		// This gets every reward row for the current bonus id, one per login day. GetItem later
		// matches these rows to list cells by login_count.
		items = BonusItemInfo.GetItems((uint)info.bonus_id);
		
		// 最大ログイン日数
		maxItemLoginCount = 0;
		foreach (Talrora.Net.tm_login_bonus_item_info_list item in items)
		{
			if (maxItemLoginCount < item.login_count)
			{
				maxItemLoginCount = item.login_count;
			}
		}
		
		// 表示リスト数
		int count = BonusInfo.max_count;
		if (count < info.count) { count = info.count; }
		// In normal mode, once the player has completed the set and more reward days remain, one
		// extra cell is shown for the next day. For example, max_count 10, count 10 and highest
		// row 15 give 11 cells. In login mode LoginProc adds that cell after the animation
		// instead.
		if ((sceneOption == SceneOption.DisplayNormal) && info.count >= BonusInfo.max_count && info.count < maxItemLoginCount) { count++; }
		if (count > maxItemLoginCount) { count = maxItemLoginCount; }
		
		// リストを作成
		stampItems = new List<LoginStampItem>();
		// Cells are built for days 1 to count; AddList receives the 1-based day.
		for (int i = 0; i < count; i++)
		{
			stampItems.Add(AddList(i+1));
		}

		// 現在表示位置
		int pos = info.count - 1;
		// pos is the zero-based index of the cell to bring into view. It uses the same extra-cell
		// rule as the count above.
		if ((sceneOption == SceneOption.DisplayNormal) && info.count >= BonusInfo.max_count && info.count < maxItemLoginCount) { pos++; }
		// n is the row holding pos, minus 4, and the guard avoids dividing by zero when maxPerLine
		// is below 1. For example, maxPerLine 5 and pos 27 give row 5, so n is 1 and the list
		// scrolls by one cell height.
		int n = ((pos) / (grid.maxPerLine < 1 ? 1 : grid.maxPerLine)) - 4;
		if (n > 0)
		{
			draggablePanel.MoveRelative(new Vector3(0, grid.cellHeight * n, 0));
		}
	}
	
	/// <summary>
	/// リストに追加
	/// </summary>
	/// <param name="login_count"></param>
	private LoginStampItem AddList(int login_count)
	{
		// item is null when no reward row exists for that day, and LoginStampItem treats a null
		// Item as a cell with no reward.
		Talrora.Net.tm_login_bonus_item_info_list item = GetItem(items, login_count);
		
		GameObject go = Instantiate(itemPrefab) as GameObject;
		// The "Clone" part of the name becomes the zero-based day in two digits, so day 3 becomes
		// "02" and names up to 99 sort in day order.
		go.name = go.name.Replace("Clone", (login_count-1).ToString("D2"));
		LoginStampItem loginStampItem = go.GetComponent<LoginStampItem>();
		if (loginStampItem != null)
		{
			loginStampItem.Init(item, login_count, this);
		}
		
		// 余計なパネルは消す
		UIPanel uiPanel = go.GetComponent<UIPanel>();
		// The prefab's own UIPanel is removed so that the cell sits under the list's panel without
		// a panel of its own.
		if (uiPanel != null) { Destroy(uiPanel); }
		
		// 親子付け
		Vector3 v = go.transform.localPosition;
		go.transform.parent = grid.transform;
		go.transform.localPosition = v;
		
		// The result is null if the prefab has no LoginStampItem; callers such as LoginProc use it
		// without checking.
		return loginStampItem;
	}
	
	/// <summary>
	/// テキストの生成
	/// </summary>
	private void SetFixedTexts()
	{
		if (BonusInfo == null) { return; }
		
		string f = string.Empty;
		// Japanese shows dates year first, and every other language shows them month first.
		switch (NCLanguageHelper.GetCurrentLanguage())
		{
		case NCLanguage.Japanese:
			f = "yyyy/MM/dd";
			break;
		default:
			f = "MM/dd/yyyy";
			break;
		}
		
		string sStart = MeldavelMC.Unity.MCSystem.GetLocalizedDateTime((ulong)BonusInfo.start_time).ToString(f);
		string sEnd = MeldavelMC.Unity.MCSystem.GetLocalizedDateTime((ulong)BonusInfo.end_time).ToString(f);
		// LOGIN_006 receives the start date as {0} and the end date as {1}.
		labelDays.Text = string.Format(Localization.instance.Get("LOGIN_006"), sStart, sEnd);
		labelTickets.Text = BonusInfo.payment.ToString();
	}
	
	/// <summary>
	/// 開始の演出
	/// </summary>
	/// <returns></returns>
	private IEnumerator StartProc()
	{
		// 開催されていて、かつ、開催開始時刻にサーバから「0 クリア」（もしくはログインボーナスのIDが変わっている）
		// （アプリ終了まで上記3つが意味合いが同じなので、同じと定義する。報酬受け取りの最中にアプリを終了して再開するケースなどではレアケースではあるが、やむを得ない）
		if (BonusInfo != null && SaveDataManager.SaveData.lastLoginBonusId != BonusInfo.bonus_id)
		{
			// 説明出す
			if (BonusInfo.IsOpen())
			{
				// The explanation window only appears the first time this bonus id is seen while
				// the event is open.
				GameObject go = Instantiate(informationPrefab) as GameObject;
				Vector3 v = go.transform.localPosition;
				// z = -30 places the window in front of the list.
				v.z = -30;
				go.transform.parent = transform;
				go.transform.localPosition = v;
				LoginStampInformation info = go.GetComponent<LoginStampInformation>();
				info.Init(this);
				// Input is opened only while the explanation is shown, and locked again once it
				// closes.
				UICamera.allowInput = true;
				yield return StartCoroutine(info.WaitFinish());
				UICamera.allowInput = false;
			}
			
			// ログインボーナスのIDを保存する
			SaveDataManager.SaveData.lastLoginBonusId = BonusInfo.bonus_id;
			// The id is saved even when the event is closed, so later visits with the same bonus
			// id skip the explanation.
			SaveDataManager.Save();
		}

		// フェードイン 完了まで待機
		while (!bFadeFinished)
		{
			yield return null;
		}

		// ログインボーナスか通常か
		if (sceneOption == SceneOption.DisplayLogin)
		{
			// ログインボーナスなら演出を行う
			yield return new WaitForSeconds(1.0f);
			// LoginProc is started without waiting on it, and it is the one that re-enables input
			// at its end.
			StartCoroutine(LoginProc());
		}
		else 
		{
			// 通常の操作を許可
			UICamera.allowInput = true;
		}
	}
	
	/// <summary>
	/// ログインボーナス演出
	/// </summary>
	/// <returns></returns>
	private IEnumerator LoginProc()
	{
		// With scale.y at 0, Update hides the arrows and the list cannot be dragged vertically.
		// Every non-level-up exit below restores it to 1 together with input.
		draggablePanel.scale.y = 0.0f;
		Talrora.Net.roc_login_bonus_info ro = Talrora.GameDataManager.LoginBonusInfo;
		if (ro == null || BonusInfo == null)
		{
			UICamera.allowInput = true;
			draggablePanel.scale.y = 1.0f;
			yield break;
		}
		
		// 演出するリストを取得
		LoginStampItem target_stampItem = null;
		// This finds the cell for the current day. After a ticket payment, OnClickTicket has
		// already incremented count to the new day.
		foreach (LoginStampItem stampItem in stampItems)
		{
			if (stampItem.Days != ro.count) { continue; }
			target_stampItem = stampItem;
			break;
		}

		if (target_stampItem == null)
		{
			UICamera.allowInput = true;
			draggablePanel.scale.y = 1.0f;
			yield break;
		}
		
		// ログインスタンプアニメを表示
		yield return StartCoroutine(target_stampItem.StampAnimation());
		
		// コモンポップアップ表示
		if (target_stampItem.Item != null)
		{
			// With max_count 10, day 9 gives Normal, day 10 gives Complete and day 12 gives Bonus.
			LoginStampItemGetWindow.CountType countType = LoginStampItemGetWindow.CountType.Normal;
			if (ro.count == BonusInfo.max_count) 
			{
				countType = LoginStampItemGetWindow.CountType.Complete;
			}
			else if (ro.count > BonusInfo.max_count) 
			{
				countType = LoginStampItemGetWindow.CountType.Bonus;
			}

			// チケット
			if (target_stampItem.Item.get_ticket > 0)
			{
				// Each non-zero reward field is added locally first, then its popup is shown. The
				// next reward waits until that popup ends, in the order ticket, coin, exp, ticket
				// piece, item.
				Talrora.GameDataManager.AddTicket(target_stampItem.Item.get_ticket);
				yield return StartCoroutine(DisplayItemGetWindow(LoginStampItemGetWindow.Type.Ticket, target_stampItem.Item, countType));
			}
			
			// コイン
			if (target_stampItem.Item.get_money > 0)
			{
				Talrora.GameDataManager.AddMoney(target_stampItem.Item.get_money);
				yield return StartCoroutine(DisplayItemGetWindow(LoginStampItemGetWindow.Type.Coin, target_stampItem.Item, countType));
			}

			// 経験値
			if (target_stampItem.Item.get_exp > 0)
			{
				Talrora.GameDataManager.AddTownExp((uint)target_stampItem.Item.get_exp);
				yield return StartCoroutine(DisplayItemGetWindow(LoginStampItemGetWindow.Type.Exp, target_stampItem.Item, countType));
			}

			// 回復券
			if (target_stampItem.Item.get_ticket_piece > 0)
			{
				Talrora.GameDataManager.AddTicketPiece(target_stampItem.Item.get_ticket_piece);
				yield return StartCoroutine(DisplayItemGetWindow(LoginStampItemGetWindow.Type.TicketPiece, target_stampItem.Item, countType));
			}
			
			// アイテム
			if (target_stampItem.Item.get_item_template_id > 0 
				&& target_stampItem.Item.get_item_count > 0)
			{
				// Item rewards are only shown here; no local add is made for them.
				yield return StartCoroutine(DisplayItemGetWindow(LoginStampItemGetWindow.Type.Item, target_stampItem.Item, countType));
			}
		}
		
		// ボーナスが終わっていたら
		if (ro.count == BonusInfo.max_count)
		{
			// Reaching max_count refreshes the display, and SetDisplay then switches the ticket
			// button to its completed, non-clickable state.
			bOpen = BonusInfo.IsOpen();
			SetDisplay(bOpen);
			
			// やり遂げたか判断するポップアップ
			if (ro.count + 1 <= maxItemLoginCount)
			{
				// The LOGIN_013 popup only appears when reward days beyond max_count exist, and
				// the sequence waits until it is closed.
				bool bFinished = false;
				Talrora.PopUpWindowFactory.CreateOkLocalize("LOGIN_013", () => {
					bFinished = true;
				}, false);
				while (!bFinished)
				{
					yield return null;
				}
			}
		}
		
		// ログインボーナスが続くようなら次のリストを追加
		if (ro.count >= BonusInfo.max_count && ro.count < maxItemLoginCount)
		{
			// リストを追加
			LoginStampItem item = AddList(ro.count+1);
			item.IsStartOpen = true;
			stampItems.Add(item);

			// グリッドを更新する
			grid.repositionNow = true;
		}
		
		// レベルアップフラグを見る
		if (bLevelup)
		{
			// ローカルと実データを合わせる為にサーバと通信しレベルアップさせる
			// 演出は簡易的に見せるだけで良い
			yield return new WaitForSeconds(1.0f);
			// The request carries the server time and a null callback, so the code does not wait
			// for a reply. It waits a fixed second and then pushes the level-up scene, leaving
			// input locked and scale.y at 0.
			Talrora.Net.ReqLvupTown req = Talrora.Net.TalroraNetCommandExtension.ToRequest(Talrora.Net.TalroraNetCommand.REQ_LVUP_TOWN) as Talrora.Net.ReqLvupTown;
			req.time = (uint)MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime();
			req.Connect(null, 1000);
			yield return new WaitForSeconds(1.0f);
			
			// シーン遷移
			TalroraApp.SharedInstance.SceneManager.PushScene("Scene_Levelup", null);
			yield break;
		}

		// 演出終了のため通常の操作を許可
		UICamera.allowInput = true;
		draggablePanel.scale.y = 1.0f;
	}
	
	/// <summary>
	/// 汎用報酬ポップアップ表示
	/// </summary>
	/// <param name="type"></param>
	/// <param name="item"></param>
	/// <param name="countType"></param>
	private IEnumerator DisplayItemGetWindow(LoginStampItemGetWindow.Type type, Talrora.Net.tm_login_bonus_item_info_list item, LoginStampItemGetWindow.CountType countType)
	{
		// Each popup is parented to this screen, and the caller waits on WaitEnd so that rewards
		// are shown one after another.
		GameObject go = Instantiate(itemGetWindowPrefab) as GameObject;
		go.transform.parent = transform;
		LoginStampItemGetWindow win = go.GetComponent<LoginStampItemGetWindow>();
		win.Init(type, item, countType, this);
		yield return StartCoroutine(win.WaitEnd());
	}
	
	/// <summary>
	/// 開催状態の表示切替
	/// </summary>
	/// <param name="isOpen"></param>
	private void SetDisplay(bool isOpen)
	{
		Talrora.Net.roc_login_bonus_info info = Talrora.GameDataManager.LoginBonusInfo;
		if (isOpen)
		{
			SetActiveIfNeeds(goEffect, false);
			SetActiveIfNeeds(goButtonTickets, true);
			// Once count reaches max_count, the button shows the completed sprite and label, and
			// its collider is disabled so it cannot be pressed.
			if (info != null && BonusInfo != null && info.count >= BonusInfo.max_count)
			{
				spriteTickets.spriteName = "LoginStamp_04a";
				labelTickets.enabled = false;
				labelTicketsComplete.enabled = true;
				if (goButtonTickets.collider != null) { goButtonTickets.collider.enabled = false; }
			}
			else
			{
				spriteTickets.spriteName = "LoginStamp_04";
				labelTickets.enabled = true;
				labelTicketsComplete.enabled = false;
				if (goButtonTickets.collider != null) { goButtonTickets.collider.enabled = true; }
			}
			
			labelDays.enabled = true;
			labelOfTime.enabled = true;
			labelEnd.enabled = false;
		}
		else
		{
			if (info != null && BonusInfo != null && info.count >= BonusInfo.max_count)
			{
				// While closed, the effect only shows if the set was completed; the ticket button
				// is always hidden.
				SetActiveIfNeeds(goEffect, true);
			}
			SetActiveIfNeeds(goButtonTickets, false);
			labelDays.enabled = false;
			labelOfTime.enabled = false;
			labelEnd.enabled = true;
		}
	}
	
	/// <summary>
	/// 戻るボタン押下イベント
	/// </summary>
	private void OnClickBack()
	{
		// Input stays locked through the fade-out, and the scene is only popped after the fade
		// finishes.
		UICamera.allowInput = false;
		
		MainMenuController.cockpitNews_Flg = true;
		
		Fade.SharedInstance.Out(0.5f, () => {
			TalroraApp.SharedInstance.SceneManager.PopScene(null);
		});
	}
	
	/// <summary>
	/// チケット投入ボタン押下イベント
	/// </summary>
	private void OnClickTicket()
	{
		Talrora.Net.roc_login_bonus_info info = Talrora.GameDataManager.LoginBonusInfo;
		if (info == null || BonusInfo == null) { return; }
		
		// コンプリート？
		if (info.count >= BonusInfo.max_count) { return; }
		
		// 所持チケット数チェック
		if (Talrora.GameDataManager.PlayerInfo.total_ticket < BonusInfo.payment)
		{
			Talrora.PopUpWindowFactory.CreateOkLocalize("FRIENDTOWN_005", null, false);
			return;
		}

		// チケット投入して良いか確認
		UICamera.allowInput = false;
		Talrora.PopUpWindowFactory.CreateYesNo(
			string.Format(Localization.instance.Get("LOGIN_021"), BonusInfo.payment),
			() => {
				UICamera.allowInput = false;
				// On success, tickets are deducted and count is incremented locally, and then
				// LoginProc plays the stamp for the new day. On an error, input is simply
				// restored.
				Talrora.Net.TalroraNetCommandExtension.ToRequest(Talrora.Net.TalroraNetCommand.REQ_PAYMENT_LOGIN_BONUS).Connect((bool IsError, Talrora.Net.TalroraNetResponse res) => {
					if (IsError)
					{
						UICamera.allowInput = true;
						return;
					}
					
					// 投入完了
					Talrora.GameDataManager.AddTicket(-BonusInfo.payment);
					info.count++;
					StartCoroutine(LoginProc());
				}, 1000);
			},
			() => {
				// NO
				UICamera.allowInput = true;
			}, false);
	}
	
	/// <summary>
	/// アイテムの詳細ポップアップを表示
	/// </summary>
	/// <param name="item"></param>
	public void DisplayItemPopup(Talrora.Net.tm_login_bonus_item_info_list item)
	{
		// Input is locked when the item window opens; this method is called from
		// LoginStampItem.OnClickItem.
		UICamera.allowInput = false;
		GameObject go = Instantiate(itemWindowPrefab) as GameObject;
		Vector3 v = go.transform.localPosition;
		v.z = -30;
		go.transform.parent = transform;
		go.transform.localPosition = v;
		LoginStampItemWindow sub = go.GetComponent<LoginStampItemWindow>();
		if (sub != null)
		{
			sub.Init(this, item);
		}
	}

	/// <summary>
	/// アイテムリストから条件に合うの取ってくる
	/// </summary>
	/// <param name="items"></param>
	/// <param name="login_count"></param>
	/// <returns></returns>
	private Talrora.Net.tm_login_bonus_item_info_list GetItem(Talrora.Net.tm_login_bonus_item_info_list[] items, int login_count)
	{
		// GetItem is a linear search that returns the first row whose login_count matches, or null
		// if none does.
		foreach (Talrora.Net.tm_login_bonus_item_info_list item in items)
		{
			if (item.login_count == login_count)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// レベルロード
	/// </summary>
	/// <param name="level"></param>
	private void OnLevelWasLoaded(int level)
	{
		// The mode defaults to DisplayNormal and is taken from the scene options when the key is
		// present. MakeList and StartProc read it during Start.
		sceneOption = SceneOption.DisplayNormal;
		
		Hashtable param = TalroraApp.SharedInstance.SceneManager.sceneOptions;
		if (param != null && param.ContainsKey(SceneOptionKey))
		{
			// The stored value must be a boxed SceneOption or its underlying int; otherwise this
			// cast throws InvalidCastException.
			sceneOption = (SceneOption)param[SceneOptionKey];
		}
	}
	
	#endregion
}
