/*
 * Runs a gacha screen. Start builds a scrollable list of gacha entries from template data.
 * Choosing an entry fills a detail view, switches the currency icons and loads that gacha's box
 * and background atlas bundle. Pressing enter checks that the gacha is open and that the balance
 * covers the price, then asks for confirmation. BuyGacha then sends the purchase request, applies
 * the server's rewards to local game data, plays the open animation and chains one popup per
 * reward kind. Awake subscribes to money, ticket and level-up events, OnDestroy unsubscribes them,
 * and the bDestroy flag stops late asset callbacks from using a destroyed screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;

public class Gacha : MonoBehaviour
{
	public GameObject gachaListBoxPrefab = null;
	public GameObject gridGo;
	public GameObject listPanelGo;
	public GameObject getPopPrefab = null;
	public GameObject getPopPrefabRare = null;
	public GameObject tableListPrefab = null;
	public UISysFontLabel labelButtonEnterNum = null;
	public UISysFontLabel labelTicketNum = null;
	
	public UISysFontLabel labelTitle = null;
	public UISysFontLabel labelMessageInfo = null;
	public UISprite spriteArrowL = null;
	public UISprite spriteArrowR = null;
	public GameObject[] detailViewGameObjects = null;
	public GameObject[] normalViewGameObjects = null;
	
	public UISprite ticketWindowIconTicket;
	public UISprite buttonOpenIconTicket;
	public GameObject magPotEffeGo;
    public Animation gachaMenuAnimation;
    public Animation gachaBoxAnimation;
    public Animation magPotAnimation;
    public UISprite spriteMagPotGo;
    public UISprite spriteBox;
    public UISprite spriteBoxClose;
    public UISprite spriteBoxOpen;
    public UISprite spriteGetItem;
    public UISprite spriteBoxLock;
	public UISprite spriteComplete;
	public UISprite spriteBg;
	
	public AudioClip seGachaRare;
	public ParticleSystem[] openEffes;
	public ParticleSystem[] openEffes_Rare;

	/// <summary>
	/// Entry whose detail is shown, or null until the first selection. OnChangeMoney and
	/// OnChangeTicket read its payment to decide which balance the shared label shows.
	/// </summary>
	private GachaListBox currentSelectedGachaItem = null;
	
	public UIAtlas BuildingThumbAtlas { get; private set; }
	private UIPanel panelList = null;
	private UIDraggablePanel draggablePanel = null;
	/// <summary>
	/// Static so it outlives this component across a scene push. It is set only when a purchase
	/// ends in the level-up scene, and it is cleared when leaving by the back button or a market
	/// prompt, so Start reselects an entry only after returning from a level-up.
	/// </summary>
	private static uint lastSelectedItemId = 0;
	
	public UIAtlas GachaThumbAtlas { get; private set; }

	/// <summary>
	/// Response of the latest purchase. BuyGacha nulls it before each request, so a failed request
	/// leaves it null and the purchase sequence stops.
	/// </summary>
	private roc_get_gacha_info getGachaInfo = null;

	/// <summary>
	/// Instantiated bundle of the selected gacha. It is destroyed when another gacha's bundle
	/// replaces it and in OnDestroy.
	/// </summary>
	private GameObject currentSelectBundle = null;

	/// <summary>
	/// True while a per-gacha bundle load is running. LoadAssetBundle calls wait on it one after
	/// another, and leaving the screen waits until the load callback has cleared it.
	/// </summary>
	private bool bAssetBundleLoading = false;
	
	/// <summary>
	/// Snapshot of the list content bounds, taken once by SetBounds. Update compares it with the
	/// panel's clip range to place the scroll arrows.
	/// </summary>
	private Bounds draggablePanelBounds;
	
	/// <summary>
	/// Set in OnDestroy, so asset callbacks that arrive later either return early or release what
	/// they loaded.
	/// </summary>
	private bool bDestroy = false;
	/// <summary>
	/// Marks that the thumbnail atlas was instantiated, so DestroyThumbnail releases it at most
	/// once, whether the load finishes before or after OnDestroy.
	/// </summary>
	private bool bLoadedThumbnail = false;
	/// <summary>
	/// Set by the level-up event during a purchase and read by the last action of the popup chain.
	/// </summary>
	private bool bLevelup = false;
	private bool bSetBounds = false;
	/// <summary>
	/// The scene's own atlas for the reward sprite. Building rewards swap in BuildingThumbAtlas, so
	/// the other reward kinds restore this atlas first.
	/// </summary>
	private UIAtlas getItemBaseAtlas;

	void Awake()
	{
		UICamera.allowInput = false;
		this.bLevelup = false;
		this.bDestroy = false;
		this.bSetBounds = false;
		GameDataManager.ChangeMoneyDelegate += OnChangeMoney;
		GameDataManager.ChangeTicketDelegate += OnChangeTicket;
		GameDataManager.LevelupDelegate += OnLevelup;

		// The building atlas supplies the reward sprite for item rewards, and
		// GetItem_WaitBuildingAtlas polls the property that this callback sets. If the screen is
		// already destroyed, nothing is instantiated.
		TalroraApp.SharedInstance.MapAssetManager.Load("Thm_Building_Atlas" + ClientDefine.AssetBundleExtension, delegate(UnityEngine.Object bundle, bool isError) {

			if( this.bDestroy )
			{
				return;
			}

			if( isError || (bundle == null) ){
				return;
			}
			
			GameObject go = Instantiate(bundle) as GameObject;
			BuildingThumbAtlas = go.GetComponent<UIAtlas>();
		});
		// This callback instantiates the atlas before checking bDestroy and then releases it at
		// once if the screen is gone, so the thumbnail atlas is never left behind after the screen
		// closes.
		TalroraApp.SharedInstance.GachaAssetManager.Load("GachaThumbnail" + ClientDefine.AssetBundleExtension, delegate(UnityEngine.Object bundle, bool isError) {

			if( isError || (bundle == null) )
			{
				return;
			}
			this.bLoadedThumbnail = true;
			GameObject go = Instantiate(bundle) as GameObject;
			GachaThumbAtlas = go.GetComponent<UIAtlas>();
			if ( this.bDestroy )
			{
				DestroyThumbnail();
			}
		});
	}
	
	void OnDestroy()
	{
		this.bDestroy = true;
		DestroyAssetBundle(currentSelectBundle);
		DestroyThumbnail();
		BuildingThumbAtlas = null;
		GameDataManager.ChangeMoneyDelegate -= OnChangeMoney;
		GameDataManager.ChangeTicketDelegate -= OnChangeTicket;
		GameDataManager.LevelupDelegate -= OnLevelup;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Captured before any reward display can swap the sprite's atlas.
		this.getItemBaseAtlas = this.spriteGetItem.atlas;
		currentSelectedGachaItem = null;
		
		if (listPanelGo != null)
		{
			panelList = listPanelGo.GetComponent<UIPanel>();
			draggablePanel = listPanelGo.GetComponent<UIDraggablePanel>();
		}

		GachaListBox selectedListBox = null;
		
		// The cast to TemplateDataManager gives access to the typed Get used for the gacha list
		// table.
		var gachaListData = (Talrora.Net.TemplateDataManager)TalroraApp.SharedInstance.ItemTemplateManager;
		tm_gacha_list gachaItemListData = gachaListData.Get<tm_gacha_list>();
		if (gachaItemListData != null)
		{
			UIGrid grid = gridGo.GetComponent<UIGrid>();
			if (grid != null)
			{
				// One list box is built per display item, in the same order, and gachaIds collects
				// their ids in that order for the save data.
				var itemList = gachaItemListData.GetDisplayItems();
				uint[] gachaIds = new uint[itemList.Length];
				for (int index = 0; index < itemList.Length; index++)
				{
					// ガチャのリストをそのまま反映
					GameObject go = (GameObject)Instantiate(gachaListBoxPrefab);
					// The zero-padded index keeps name order equal to list order, e.g. index 7
					// becomes "GachaListBox_007".
					go.name = "GachaListBox_" + index.ToString("000");
					go.transform.parent = gridGo.transform;
					go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
					
					var panel = go.GetComponent<UIPanel>();
					if (panel != null)
					{
						// Removing the prefab's own panel lets the entry's widgets be drawn and
						// clipped by the list panel.
						GameObject.Destroy(panel);
					}
					
					GachaListBox gachaListBox = go.GetComponent<GachaListBox>();
					if (gachaListBox != null)
					{
						gachaListBox.Init(itemList[index], OnClickItem, this);
					}
					gachaIds[index] = itemList[index].Id;
					
					// Remembers the box for the gacha chosen before the level-up scene, so it can
					// be reselected below.
					if( lastSelectedItemId != 0 && lastSelectedItemId == itemList[index].Id )
					{
						selectedListBox = gachaListBox;
					}
				}
				SaveDataManager.SaveData.gachaList.SetIds(gachaIds);
				
				grid.repositionNow = true;
				// With fewer than 5 entries, horizontal drag scale is 0, which stops horizontal
				// dragging. Update then keeps both arrows hidden because it requires scale.x > 0.
				if(itemList.Length < 5)
				{
					this.draggablePanel.scale.x = 0f;
				}
			}
		}
		
		// With no selection yet, OnChangeTicket writes the ticket total and OnChangeMoney returns,
		// so the shared label starts on tickets.
		OnChangeTicket();
		OnChangeMoney();
		
		SetEnableSpriteIfNeeds(this.spriteArrowL, false);
		SetEnableSpriteIfNeeds(this.spriteArrowR, false);
		
		if( selectedListBox != null )
		{
			this.OnClickItem(selectedListBox);
		}else
		{
			this.spriteComplete.enabled = false;
			this.SetActiveDetailView(false);
		}
		
		StartCoroutine(SetBounds() );
		StartCoroutine(this.FreeUnusedResource());
	}
	
	private IEnumerator SetBounds()
	{
		// The delay lets the grid reposition requested in Start happen before the bounds are read.
		// The bounds are not refreshed afterwards.
		yield return new WaitForSeconds(0.4f);

		this.draggablePanelBounds = draggablePanel.bounds;
		this.bSetBounds = true;
	}
	
	private IEnumerator FreeUnusedResource()
	{
		// Clears the whole character cache, then the map cache except the building atlas that
		// Awake loaded, and fades in only after the memory has been freed.
		yield return StartCoroutine(TalroraApp.SharedInstance.CharaAssetManager.ClearCacheAll(null));
		
		AssetBundleManager am = TalroraApp.SharedInstance.MapAssetManager;
		List<string> exceptFilePaths = new List<string>();
		exceptFilePaths.Add("Thm_Building_Atlas" + ClientDefine.AssetBundleExtension);
		
		yield return StartCoroutine(am.ClearCacheAll(exceptFilePaths));
		
		GC.Collect();
		Fade.SharedInstance.In(0.5f, null);
	}


	void Update ()
	{
		if(this.bSetBounds && this.panelList != null && this.draggablePanel != null && this.draggablePanel.scale.x > 0f)
		{
			Vector4 clipRange = this.panelList.clipRange;
			// clipRange holds centre x, centre y, width and height. With centre 0 and width 800
			// the visible edge is -400 to 400, so content whose bounds start at -600 shows the
			// left arrow.
			SetEnableSpriteIfNeeds(this.spriteArrowL, this.draggablePanelBounds.min.x < (clipRange.x - (clipRange.z / 2) ));
			SetEnableSpriteIfNeeds(this.spriteArrowR, this.draggablePanelBounds.max.x > (clipRange.x + (clipRange.z / 2) ));
		}else
		{
			SetEnableSpriteIfNeeds(this.spriteArrowL, false);
			SetEnableSpriteIfNeeds(this.spriteArrowR, false);
		}
	}
	
	/// <summary>
	/// Clears the remembered selection, blocks input and fades out. The scene is popped only after
	/// any running bundle load has cleared its flag.
	/// </summary>
	private void OnClickBack()
	{
		lastSelectedItemId = 0;
		UICamera.allowInput = false;
		Fade.SharedInstance.Out(0.5f, delegate() {
			StartCoroutine(WaitAssetBundleLoading());
		});
	}
	
	private IEnumerator WaitAssetBundleLoading()
	{
		while (this.bAssetBundleLoading)
		{
			yield return null;
		}
		
		TalroraApp.SharedInstance.SceneManager.PopScene(null);
	}
	
	private void OnClickLook()
	{
		if (tableListPrefab == null)
		{
			MCDebug.Log("tableListPrefab == nullpo");
			return;
		}
		if (this.currentSelectedGachaItem == null) {
			MCDebug.Log("currentSelectedGachaItem == nullpo");
			return;
		}
		// The pot effect and sprite stay hidden while the appear list is open, and the list's
		// close callback shows them again.
		this.magPotEffeGo.SetActive(false);
		this.spriteMagPotGo.enabled = false;
		GameObject obj = (GameObject)Instantiate(tableListPrefab);
		
		obj.transform.parent = this.transform;
		if (obj.GetComponent<GachaAppearList>() != null)
		{
			obj.GetComponent<GachaAppearList>().Init(currentSelectedGachaItem.TemplateData.Id, this, delegate() {
				this.magPotEffeGo.SetActive(true);
				this.spriteMagPotGo.enabled = true;
			});
		}
	}
	
	private void OnClickEnter()
	{
		if (currentSelectedGachaItem == null) {
			return;
		}
		// Checks run in order: open state, then balance, then confirmation. Each earlier failure
		// shows its own popup and returns.
		if( currentSelectedGachaItem.TemplateData.IsOpen() == false )
		{
			UICamera.allowInput = false;
			PopUpWindowFactory.CreateOkLocalize("GACHA_010", delegate() {
				UICamera.allowInput = true;
			}, false);
			return;
		}
		// A positive payment means a ticket-priced gacha, checked against total_ticket; otherwise
		// the price is checked against money. For example, with a price of 300 and 250 tickets,
		// the player is offered the ticket market, which pops this scene with the GoMarketTicket
		// option.
		if( currentSelectedGachaItem.TemplateData.payment > 0 )
		{
			long iPayment =  Convert.ToInt64( GameDataManager.PlayerInfo.total_ticket );
			if ( iPayment < currentSelectedGachaItem.GetPayPrice(true) )
			{
				UICamera.allowInput = false;
				SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
				PopUpWindowFactory.CreateYesNoLocalize("MARKET_005", delegate() {
					lastSelectedItemId = 0;
					Fade.SharedInstance.Out(0.5f, delegate() {
						Hashtable sceneData = new Hashtable();
						sceneData[MainMenuController.SceneOptionKey] = MainMenuController.SceneOption.GoMarketTicket;
						TalroraApp.SharedInstance.SceneManager.PopScene(sceneData);
					});
				}, delegate() {
					UICamera.allowInput = true;
				}, false);
				return;
			}
			
		}else
		{
			long iPayment = Convert.ToInt64( GameDataManager.PlayerInfo.money );
			if ( iPayment <  currentSelectedGachaItem.GetPayPrice(true) )
			{
				UICamera.allowInput = false;
				SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
				PopUpWindowFactory.CreateYesNoLocalize("MARKET_016", delegate() {
					lastSelectedItemId = 0;
					Fade.SharedInstance.Out(0.5f, delegate() {
						Hashtable sceneData = new Hashtable();
						sceneData[MainMenuController.SceneOptionKey] = MainMenuController.SceneOption.GoMarketCoin;
						TalroraApp.SharedInstance.SceneManager.PopScene(sceneData);
					});
				}, delegate() {
					UICamera.allowInput = true;
				}, false);
				return;
			}
		}	
		
		// Input stays off through the whole purchase. It comes back on when the request fails in
		// Req or when the popup chain's last action runs.
		UICamera.allowInput = false;
		PopUpWindowFactory.CreateYesNoLocalize("GACHA_003", delegate() {
			StartCoroutine(BuyGacha(currentSelectedGachaItem));
		}, delegate() {
			UICamera.allowInput = true;
		}, false);
	}
	
	/// <summary>
	/// Sends the request, applies the rewards and deducts the price locally only after a response
	/// arrives, so a failed request changes no local balance. It then plays the open animation and
	/// shows the reward popups.
	/// </summary>
	private IEnumerator BuyGacha(GachaListBox item) {

		getGachaInfo = null;
		// Cleared before the request, so only a level-up event raised during this purchase sends
		// the player to the level-up scene at the end.
		bLevelup = false;
		yield return StartCoroutine(Req(item));
		if (getGachaInfo == null){
			yield break;
		}

		AddParameters(getGachaInfo);
		if( item.TemplateData.payment > 0 )
		{
			GameDataManager.AddTicket(- currentSelectedGachaItem.GetPayPrice(true));
		}else{
			GameDataManager.AddMoney(- item.TemplateData.price);
		}
		GameDataManager.GachaPlayList.AddItem(getGachaInfo.gacha_id, getGachaInfo.get_index);
		GameDataManager.GachaList.Play(getGachaInfo.gacha_id);

        if (gachaBoxAnimation != null) {
			gachaBoxAnimation.Stop();
		}
		if (magPotAnimation != null) {
			magPotAnimation.Stop();
		}

		if (SoundPlayer.SharedInstance != null) {
			SoundPlayer.SharedInstance.StopBGM();
		}

		SetSpriteGetItem(getGachaInfo);
		
		// Every clip state is reset to time 0 and forward speed, because closing plays the same
		// clip with speed -1.
		foreach( AnimationState state in gachaMenuAnimation)
		{
			state.time = 0.0f;
			state.speed = 1.0f;
		}
		
		if ( this.isRareAnimation(getGachaInfo.gacha_id, getGachaInfo.get_index ) )
        {
			gachaMenuAnimation.Play("UI_Gacha_OpenRare");
			foreach(ParticleSystem effect in this.openEffes_Rare) {
				effect.Play();
			}
		}else
		{
			gachaMenuAnimation.Play("UI_Gacha_Open");
			foreach(ParticleSystem effect in this.openEffes) {
				effect.Play();
			}
		}
		
		// The reward popups start only once the open animation has finished.
		while (gachaMenuAnimation.isPlaying) {
			yield return null;
		}
		
		DisplayGetPop(getGachaInfo);
	}
	
	private IEnumerator Req(GachaListBox item)
	{
		Talrora.Net.gacha_info gachaInfo = GameDataManager.GachaList.Get(item.TemplateData.Id);
		// ガチャ実行(リクエスト)
		ReqApiBase req;
		if (item.TemplateData.payment > 0) {
			// For ticket-priced gachas, first_payment_flag is 1 when no local gacha_info record
			// exists for this id, and 0 otherwise.
			req = Talrora.Net.TalroraNetCommandExtension.ToRequest(TalroraNetCommand.REQ_PAYMENT_GACHA) as ReqPaymentGacha;
			(req as ReqPaymentGacha).gacha_id = item.TemplateData.Id;
			(req as ReqPaymentGacha).first_payment_flag = ((gachaInfo != null) ? 0u : 1u);
		} else {
			req = Talrora.Net.TalroraNetCommandExtension.ToRequest(TalroraNetCommand.REQ_BUY_GACHA) as ReqBuyGacha;
			(req as ReqBuyGacha).gacha_id = item.TemplateData.Id;
		}
		req.Connect(null, 1000);
		
		while (req.IsConnecting)
		{
			yield return null;
		}
		// On error, input is re-enabled and getGachaInfo stays null, which makes BuyGacha stop.
		if (req.IsError)
		{
		    UICamera.allowInput = true;
			yield break;
		}
		
		getGachaInfo = req.Response.Result[ServerClassCode.roc_get_gacha_info] as roc_get_gacha_info;
	}
	
	private void AddParameters(roc_get_gacha_info info) {
		
		// Each reward field is applied on its own, so one response can grant several kinds. An
		// item grants town exp of BuildXP times count (BuildXP 20 with count 3 gives 60) and adds
		// one warehouse entry per unit.
		if (info.get_item > 0)
		{
			MapObjectInfo.Item item = MapObjectInfo.GetItemFromID(info.get_item);
			if (item != null)
			{
				GameDataManager.AddTownExp((uint)(item.BuildXP * info.get_item_count));
			}
			for (int i = 0; i < info.get_item_count; ++i)
			{
				MapObjectWarehouseList.AddWarehouse(info.get_item);
			}
		}
		
		if (info.get_exp > 0)
		{
			GameDataManager.AddTownExp((uint)info.get_exp);
		}
		
		if (info.get_money > 0)
		{
			GameDataManager.AddMoney(info.get_money);
		}
		
		if (info.get_ticket > 0)
		{
			GameDataManager.AddTicket(info.get_ticket);
		}
		
		if (info.get_ticket_piece > 0)
		{
			GameDataManager.AddTicketPiece(info.get_ticket_piece);
		}
	}
	
	private void SetSpriteGetItem(roc_get_gacha_info info)
	{
		// Only the first set field, in the order item, exp, money, ticket, ticket piece, picks the
		// single reward icon, even when several fields are set. Items load asynchronously because
		// they need the building atlas.
		if (info.get_item > 0) {
			StartCoroutine(this.GetItem_WaitBuildingAtlas(info));
        } else if (info.get_exp > 0)
        {
			this.spriteGetItem.atlas = this.getItemBaseAtlas;
			this.spriteGetItem.spriteName = "icon002_Big";
			this.spriteGetItem.MakePixelPerfect();
		} else if (info.get_money > 0)
		{
			this.spriteGetItem.atlas = this.getItemBaseAtlas;
			this.spriteGetItem.spriteName = "icon000_Big";
			this.spriteGetItem.MakePixelPerfect();
		} else if (info.get_ticket > 0)
		{
			this.spriteGetItem.atlas = this.getItemBaseAtlas;
			this.spriteGetItem.spriteName = "icon001_Big";
			this.spriteGetItem.MakePixelPerfect();
		} else if (info.get_ticket_piece > 0)
		{
			this.spriteGetItem.atlas = this.getItemBaseAtlas;
			this.spriteGetItem.spriteName = "icon005_Big";
			this.spriteGetItem.MakePixelPerfect();
		}
    }
	private IEnumerator GetItem_WaitBuildingAtlas(roc_get_gacha_info info)
	{
		// Polls every frame until Awake's load has set the building atlas.
		while (BuildingThumbAtlas == null)
        {
			yield return null;
		}
		spriteGetItem.atlas = BuildingThumbAtlas;
		// The sprite name is the item id as 8 hex digits plus "_th", e.g. 255 becomes
		// "000000FF_th".
		spriteGetItem.spriteName = info.get_item.ToString("X8") + "_th";
		spriteGetItem.MakePixelPerfect();
		GameObjectUtil.FixThumbnailAtlasScale(spriteGetItem.transform);
	}
	
	private void DisplayGetPop(roc_get_gacha_info info)
	{
		// The sound plays for every result, and its source is handed to WaitSeFinished so the BGM
		// resumes after it.
		AudioSource source = NGUITools.PlaySound(this.seGachaRare, 1.0f, 1.0f);
		GameObject getPop = this.getPopPrefab;
		if ( this.isRare(info.gacha_id, info.get_index ) )
        {
			getPop = this.getPopPrefabRare;
		}
		// The last step of the chain. After a level-up it remembers the gacha and pushes the
		// level-up scene. Otherwise it plays the open clip backwards to close the box, brings the
		// pot back and refreshes the price, complete mark and labels.
		Action action = delegate() {
			if (this.bLevelup) {
				lastSelectedItemId = currentSelectedGachaItem.TemplateData.Id;
				TalroraApp.SharedInstance.SceneManager.PushScene("Scene_Levelup", null);
			}else
			{
				UICamera.allowInput = true;
				foreach(AnimationState state in gachaMenuAnimation)
				{
					state.time = 0.0f;
					state.speed = -1.0f;
				}
				
				gachaMenuAnimation.Play("UI_Gacha_Open");
				this.StartCoroutine(MagPotAppear());
				this.StartCoroutine(WaitSeFinished(source));
				currentSelectedGachaItem.SetPriceLabel();
				currentSelectedGachaItem.SetComplete();
				this.spriteComplete.enabled = IsComplete(currentSelectedGachaItem.TemplateData.Id);
				this.labelButtonEnterNum.Text = currentSelectedGachaItem.GetPayPrice(true).ToString();
			}
		};
		// Each wrap puts the previous action behind a new popup, so the last one wrapped shows
		// first. When exp and money are both set, the money popup shows, then the exp popup, then
		// the final action.
		if (info.get_item > 0)
		{
			action = CreatePopupChain(getPop, GachaGetPop.DisplayType.Item, action, info);
		}
		if (info.get_exp > 0)
		{
			action = CreatePopupChain(getPop, GachaGetPop.DisplayType.Exp, action, info);
		}
		if (info.get_money > 0)
		{
			action = CreatePopupChain(getPop, GachaGetPop.DisplayType.Money, action, info);
		}
		if (info.get_ticket > 0)
		{
			action = CreatePopupChain(getPop, GachaGetPop.DisplayType.Ticket, action, info);
		}
		if (info.get_ticket_piece > 0)
		{
			action = CreatePopupChain(getPop, GachaGetPop.DisplayType.TicketPiece, action, info);
		}
		action();
	}
	
	private Action CreatePopupChain(GameObject prefab, GachaGetPop.DisplayType type, Action func, roc_get_gacha_info info)
	{
		// Captures its arguments, so each popup is instantiated only when its turn in the chain
		// comes, and it receives the next step as its continuation.
		return delegate() {
			GameObject obj = (GameObject)Instantiate(prefab);
			obj.GetComponent<GachaGetPop>().Init(type, info, func, this);
			obj.transform.parent = this.transform;
		};
	}
	
	private IEnumerator MagPotAppear()
	{
		
		// Waits for the reversed open clip to finish before showing the pot and replaying the idle
		// animations.
		while (gachaMenuAnimation.isPlaying) {
			yield return null;
		}
		
		this.spriteMagPotGo.enabled = true;
		if (magPotAnimation != null) {
			this.magPotAnimation.Play();
		}
		
		if (gachaBoxAnimation != null) {
			gachaBoxAnimation.Play();
		}
	}
	
	private IEnumerator WaitSeFinished(AudioSource source)
	{
		// Waits for the sound to end and then one more second before normal BGM starts again.
		while ((source != null) && source.isPlaying)
		{
			yield return null;
		}
		yield return new WaitForSeconds(1f);

		SoundPlayer.SharedInstance.PlayBGM(SoundPlayer.BGM.Normal);
	}
	
	private void OnClickItem(GachaListBox item)
	{
		// Choosing the gacha that is already selected does nothing, so its bundle is not reloaded.
		if (this.currentSelectedGachaItem != null && this.currentSelectedGachaItem.TemplateData.Id == item.TemplateData.Id)
		{
			return;
		}
		
		this.currentSelectedGachaItem = item;
		SetDetail(item);
		SetTicketIcon(item);
		this.spriteComplete.enabled = IsComplete(item.TemplateData.Id);
		OnChangeTicket();
		OnChangeMoney();
		SetActiveDetailView(true);
		SetActiveNormalView(false);
		StartCoroutine("LoadAssetBundle", item.TemplateData.Id);
		
		if(this.gachaBoxAnimation != null && !this.gachaBoxAnimation.isPlaying)
		{
			this.gachaBoxAnimation.Play();
		}
	}
	
	private void OnClickBuyTicket()
	{
		string message = string.Empty;
		Hashtable sceneData = new Hashtable();
		// With no selection or a ticket-priced gacha, the prompt leads to the ticket market; a
		// coin gacha leads to the coin market.
		if(this.currentSelectedGachaItem == null || currentSelectedGachaItem.TemplateData.payment > 0 )
		{
			message = "GACHA_017";
			sceneData[MainMenuController.SceneOptionKey] = MainMenuController.SceneOption.GoMarketTicket;
		}else
		{
			message = "GACHA_018";
			sceneData[MainMenuController.SceneOptionKey] = MainMenuController.SceneOption.GoMarketCoin;
		}
		
		PopUpWindowFactory.CreateYesNoLocalize(message, delegate() {
			lastSelectedItemId = 0;
			Fade.SharedInstance.Out(0.5f, delegate() {
				TalroraApp.SharedInstance.SceneManager.PopScene(sceneData);
			});
		}, delegate() {
			UICamera.allowInput = true;
		}, false);
	}
	

	private void OnChangeMoney()
	{
		// The shared label shows money only while a coin-priced gacha is selected. OnChangeTicket
		// covers the other cases, so only one of the two handlers writes for any selection.
		if(this.currentSelectedGachaItem == null || currentSelectedGachaItem.TemplateData.payment > 0 ) {
			return;
		}
		this.labelTicketNum.Text = GameDataManager.PlayerInfo.money.ToString();
	}
	
	private void OnChangeTicket()
	{
		if(this.currentSelectedGachaItem != null && currentSelectedGachaItem.TemplateData.payment <=0 ) {
			return;
		}
		this.labelTicketNum.Text = GameDataManager.PlayerInfo.total_ticket.ToString();
	}

	private void OnLevelup()
	{
		// 間に、ガチャ演出が挟まっている可能性があるので、
		// レベルアップの処理はガチャ演出終了後に行う。
		this.bLevelup = true;
		// The level-up request is sent right away with the current server time; only the scene
		// change waits.
		var levelupRequest = Talrora.Net.TalroraNetCommandExtension.ToRequest(Talrora.Net.TalroraNetCommand.REQ_LVUP_TOWN) as Talrora.Net.ReqLvupTown;
		levelupRequest.time = (uint)MCSystem.GetUnixTimeServerTime();
		levelupRequest.Connect(null, 1000);
	}

	private void SetDetail(GachaListBox item)
	{
		Talrora.Net.gacha_info gachaInfo = GameDataManager.GachaList.Get(item.TemplateData.Id);
		// For a ticket-priced gacha with no local play record whose first price is 0 or differs
		// from the normal price, a special label is shown. Otherwise the plain price is shown. For
		// example, payment 5 with first_payment 0 and no record gives the "GACHA_019" text.
		if( item.TemplateData.payment > 0 && gachaInfo == null && ((item.TemplateData.payment != item.TemplateData.first_payment) || item.TemplateData.first_payment == 0 ))
		{
			if( item.TemplateData.first_payment == 0 )
			{
				this.labelButtonEnterNum.Text = Localization.instance.Get("GACHA_019");
			}else
			{
				this.labelButtonEnterNum.Text = string.Format(Localization.instance.Get("GACHA_015"), item.GetPayPrice(true).ToString());
			}
		}else
		{
			this.labelButtonEnterNum.Text = item.GetPayPrice(true).ToString();
		}
		// Localization keys are built from the id as 8 hex digits, e.g. id 3 gives
		// "GACHA_TITLE_00000003". The detail text is formatted with the days left.
		this.labelTitle.Text = Localization.instance.Get("GACHA_TITLE_" + item.TemplateData.Id.ToString("X8") );
		this.labelMessageInfo.Text =  string.Format( Localization.instance.Get("GACHA_DETAIL_" + item.TemplateData.Id.ToString("X8") ), item.TemplateData.LeftDay() );
	}
	
	private void SetTicketIcon(GachaListBox item)
	{
		// Both currency icons show the ticket sprite for positive payment and the coin sprite
		// otherwise.
		if (item.TemplateData.payment > 0)
		{
			this.ticketWindowIconTicket.spriteName = "icon001";
			this.buttonOpenIconTicket.spriteName = "icon001";
		}else
		{
			this.ticketWindowIconTicket.spriteName = "icon000";
			this.buttonOpenIconTicket.spriteName = "icon000";
		}
		this.ticketWindowIconTicket.MakePixelPerfect();
		this.buttonOpenIconTicket.MakePixelPerfect();
	}

	private void SetActiveDetailView(bool flag)
	{
		foreach (var va in this.detailViewGameObjects)
		{
			this.SetActiveIfNeeds(va, flag);
		}
	}
	private void SetActiveNormalView(bool flag)
	{
		foreach (var va in this.normalViewGameObjects)
		{
			this.SetActiveIfNeeds(va, flag);
		}
	}
	private void SetActiveIfNeeds(GameObject go, bool flag)
	{
		if (go == null)
		{
			return;
		}
		// activeInHierarchy is also false under an inactive parent, so in that case
		// SetActive(true) is still called.
		if (go.activeInHierarchy == flag)
		{
			return;
		}
		go.SetActive(flag);
	}
	private void SetEnableSpriteIfNeeds(UISprite sprite, bool flag)
	{
		if (sprite == null)
		{
			return;
		}
		sprite.enabled = flag;
	}
	
	private IEnumerator LoadAssetBundle(uint gacha_id)
	{
		// Waits for any earlier load to finish. If the selection changed in the meantime, this
		// load is dropped, so quick switching loads only the latest gacha.
		while (bAssetBundleLoading)
		{
			yield return null;
		}
		
		if (this.currentSelectedGachaItem.TemplateData.Id != gacha_id) {
			yield break;
		}
		

		bAssetBundleLoading = true;
		string strId = gacha_id.ToString("X8");
		TalroraApp.SharedInstance.GachaAssetManager.Load(strId + ClientDefine.AssetBundleExtension, delegate(UnityEngine.Object bundle, bool isError) {

		    // Cleared first, even on error or after destroy, so waiting loads and the back-button
		    // wait can continue.
		    this.bAssetBundleLoading = false;

			if( this.bDestroy )
			{
				return;
			}
			if( isError || (bundle == null) ) {
				return;
			}
			
			GameObject go = Instantiate(bundle) as GameObject;
			go.name = strId;
			// The new atlases are assigned to the sprites before the previous bundle is destroyed.
			this.SetBoxSprite(go.transform.Find("Box"), strId);
			this.SetBgSprite(go.transform.Find("Bg"), strId);
			
			DestroyAssetBundle(currentSelectBundle);
			
			currentSelectBundle = go;
		});
	}
	
	private void SetBoxSprite(Transform trans, string strId)
	{
		if (trans == null) {
			return;
		}
		// If the "Box" child or its atlas is missing, the box sprites keep their previous atlas.
		UIAtlas atlas = trans.gameObject.GetComponent<UIAtlas>();
		if (atlas == null)
		{
			MCDebug.Log("SetBoxSprite atlas == null");
			return;
		}
		spriteBox.atlas = atlas;
		spriteBoxClose.atlas = atlas;
		spriteBoxOpen.atlas = atlas;
		spriteBoxLock.atlas = atlas;
	}
	
	private void SetBgSprite(Transform trans, string strId)
	{
		if (trans == null) {
			return;
		}
		UIAtlas atlas = trans.gameObject.GetComponent<UIAtlas>();
		if (atlas == null)
		{
			MCDebug.Log("SetBgSprite atlas == null");
			return;
		}
		spriteBg.atlas = atlas;
	}
	
	private void DestroyAssetBundle(GameObject obj)
	{
		if (obj != null) {
			Destroy(obj);
			obj = null;
		}
	}
	
	private void DestroyThumbnail()
	{
		if (this.bLoadedThumbnail) {
			if (this.GachaThumbAtlas != null) {
				Destroy(this.GachaThumbAtlas);
			}
			this.GachaThumbAtlas = null;
			this.bLoadedThumbnail = false;
		}
	}
	
	// 最高レアリティかどうかを判定する
	private bool isRare(uint gacha_id, short get_index )
	{
		// A rarity of 5 or more uses the rare popup prefab; a missing template entry counts as not
		// rare.
		var info = TalroraApp.SharedInstance.ItemTemplateManager.Get<Talrora.Net.tm_gacha_item_list>().Get(gacha_id, get_index);
		if(info == null ) {
			return false;
		}
		return (info.rarity >= 5);
    }

    /// <summary>
    /// Same rarity test as isRare, here choosing between the rare and normal open animation and
    /// particle effects.
    /// </summary>
    private bool isRareAnimation(uint gacha_id, short get_index) {
		var info = TalroraApp.SharedInstance.ItemTemplateManager.Get<Talrora.Net.tm_gacha_item_list>().Get(gacha_id, get_index);
		if(info == null ) {
			return false;
		}
        return (info.rarity >= 5);
    }
	
	/// <summary>
	/// Returns false for every id, so the complete sprite stays hidden wherever this decides it.
	/// </summary>
	public static bool IsComplete( uint gacha_id ) {
		return false;
	}

}
