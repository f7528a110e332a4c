/*
 * Sub window for a shop building that is selling. It shows the remaining sale time and the ticket
 * cost to finish early, and it offers a rank-up to the next template. Init must set the map object
 * before Start, because Start reads its template data. Start also loads the building thumbnail
 * atlas asynchronously. Update refreshes the timer, progress bar and ticket cost every frame and
 * keeps the camera on the building. OnClickRankup opens a comparison window whose buttons call
 * RankupOK or RankupCancel by message. OnEndTime spends tickets to finish the sale immediately.
 */
using System;
using System.Collections;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;
using UnityEngine;

public class SubWindowStore : SubWindow
{
	public GameObject levelupWindowPrefab;

	public UISlider sliderProgress;

	public UISysFontLabel labelTime;

	public UISysFontLabel labelTicket;

	public UISysFontLabel labelTitle;

	public UISysFontLabel labelCoin;

	public UISysFontLabel labelExp;

	public UISysFontLabel labelLvupCoin;

	public GameObject goLvupIcon000;

	public GameObject goLvupIcon001;

	public GameObject goLvupButton;

	public UISprite spriteThumbnail;

	private GameObject levelupWindowObject;

	/// <summary>
	/// Set only by the asset-bundle callback in Start. SetSprite waits on it, so thumbnails
	/// requested before the load finishes fill in later.
	/// </summary>
	private UIAtlas thmAtlas;

	/// <summary>
	/// Cached ticket cost to end the sale now. Update rewrites the label only when this value
	/// changes, and OnEndTime charges this amount.
	/// </summary>
	private int localTicket;

	private MapObject mapObject;

	private MapObjectInfo.Item itemInfo;

	/// <summary>
	/// Template of the next rank. It stays unassigned when there is no next template or it is still
	/// locked, and in both cases the rank-up button is hidden.
	/// </summary>
	private MapObjectInfo.Item rankupInfo;

	public void Init(MapObject _mapObject)
	{
		this.mapObject = _mapObject;
	}

	private void Start()
	{
		TutorialCompletion.topScene = TutorialCompletion.SceneID.SubWindowShopSale;
		this.OpenPlayerInfo();
		this.itemInfo = this.mapObject.templateData;
		this.localTicket = this.mapObject.GetEndTimeTicket(this.itemInfo.get_now_payment);
		this.labelTitle.Text = Localization.instance.Get("ITEM_NAME_" + this.mapObject.id.ToString("X8"));
		this.labelCoin.Text = this.itemInfo.get_money.ToString();
		this.labelExp.Text = this.itemInfo.get_exp.ToString();
		this.labelTicket.Text = this.localTicket.ToString();
		// A next_item_template_id of 0 means the building has no further rank. An ID without
		// unlock data counts as unlocked.
		if (this.itemInfo.next_item_template_id != 0)
		{
			tm_unlock_trigger_info unlockInfo = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_unlock_trigger_info>();
			tm_unlock_trigger_info_list unlockData = unlockInfo.GetFromID(this.itemInfo.next_item_template_id);
			if (unlockData != null && !unlockData.Unlock())
			{
				this.goLvupButton.SetActive(false);
			}
			else
			{
				this.rankupInfo = MapObjectInfo.GetItemFromID(this.itemInfo.next_item_template_id);
				// A positive PayPrice shows the paid price and hides icon000. Otherwise the coin
				// price is shown and icon001 is hidden.
				if (this.rankupInfo.PayPrice > 0L)
				{
					this.labelLvupCoin.Text = string.Empty + this.rankupInfo.PayPrice;
					this.goLvupIcon000.SetActive(false);
				}
				else
				{
					this.labelLvupCoin.Text = string.Empty + this.rankupInfo.CoinPrice;
					this.goLvupIcon001.SetActive(false);
				}
			}
		}
		else
		{
			this.goLvupButton.SetActive(false);
		}
		UICamera.allowInput = true;
		// The load result is dropped if it failed or if the window was destroyed before it
		// arrived. bDestroy comes from the base class.
		TalroraApp.SharedInstance.MapAssetManager.Load("Thm_Building_Atlas" + ClientDefine.AssetBundleExtension, delegate(UnityEngine.Object bundle, bool IsError)
		{
			if (IsError || bundle == null)
			{
				return;
			}
			if (this.bDestroy)
			{
				return;
			}
			GameObject atlasObject = UnityEngine.Object.Instantiate(bundle) as GameObject;
			// The atlas instance is parented to this window, so it is destroyed along with the
			// window.
			atlasObject.transform.parent = base.transform;
			this.thmAtlas = atlasObject.GetComponent<UIAtlas>();
			Vector3 baseScale = this.spriteThumbnail.transform.localScale;
			this.spriteThumbnail.atlas = this.thmAtlas;
			this.spriteThumbnail.spriteName = this.mapObject.id.ToString("X8") + "_th";
			this.spriteThumbnail.MakePixelPerfect();
			GameObjectUtil.FixThumbnailAtlasScale(this.spriteThumbnail.transform);
			GameObjectUtil.FixScale(baseScale, this.spriteThumbnail.transform);
		});
	}

	private void Update()
	{
		if (!this.mapObject)
		{
			return;
		}
		int endTimeTicket = this.mapObject.GetEndTimeTicket(this.itemInfo.get_now_payment);
		int timeLeft = this.mapObject.GetTimeLeft();
		float timeRate = this.mapObject.GetTimeRate();
		// Once the building has left the ShopSale state, the display is pinned to finished: zero
		// time, a full bar and no ticket cost.
		if (this.mapObject.state != MapObjectPutList.State.ShopSale)
		{
			endTimeTicket = 0;
			timeLeft = 0;
			timeRate = 1f;
		}
		this.labelTime.Text = SubWindow.TimeToString(timeLeft);
		this.sliderProgress.sliderValue = timeRate;
		if (endTimeTicket != this.localTicket)
		{
			this.localTicket = endTimeTicket;
			this.labelTicket.Text = this.localTicket.ToString();
		}
		// Keeps the building in view beside the window, using an offset of (-160, -48) that is
		// then clamped to the camera clip bounds.
		Vector3 offset = CameraController.CameraClipingClamp(base.GetWorldOffsetScreenPoint(this.mapObject.transform.localPosition, new Vector3(-160f, -48f, 0f)));
		base.CameraFocus(offset);
	}

	private void OnClickRankup()
	{
		// Both currencies are checked: tickets against PayPrice and money against CoinPrice. Not
		// having enough tickets offers to go to the market, and cancelling that offer restores the
		// tutorial scene ID.
		if (Talrora.GameDataManager.PlayerInfo.total_ticket < (ulong)this.rankupInfo.PayPrice)
		{
			SoundPlayer.PlaySE(SoundPlayer.SE.DENY);
			PopUpWindowFactory.CreateYesNoLocalize("MARKET_005", delegate
			{
				this.OnGoMarket();
			}, delegate
			{
				TutorialCompletion.topScene = TutorialCompletion.SceneID.SubWindowShopSale;
			}, false);
			return;
		}
		if (Talrora.GameDataManager.PlayerInfo.money < (ulong)this.rankupInfo.CoinPrice)
		{
			SoundPlayer.PlaySE(SoundPlayer.SE.DENY);
			PopUpWindowFactory.CreateOkLocalize("MARKET_004_2", null, false);
			return;
		}
		SoundPlayer.PlaySE(SoundPlayer.SE.FRIENDLY);
		// The window sits at z -10 in front of this one. A box collider the size of the screen is
		// placed just behind its contents so that taps cannot reach the UI underneath.
		this.levelupWindowObject = (UnityEngine.Object.Instantiate(this.levelupWindowPrefab) as GameObject);
		this.levelupWindowObject.transform.parent = base.transform;
		this.levelupWindowObject.transform.localPosition = new Vector3(0f, 0f, -10f);
		BoxCollider boxCollider = this.levelupWindowObject.AddComponent<BoxCollider>();
		boxCollider.center = new Vector3(0f, 0f, 1f);
		boxCollider.size = new Vector3(MCCameraResizer2D.ScreenSize.x, MCCameraResizer2D.ScreenSize.y, 0f);
		if (this.rankupInfo.PayPrice > 0L)
		{
			UISysFontLabel moneyLabel = this.levelupWindowObject.transform.Find("Balloon/Label_Money").GetComponent<UISysFontLabel>();
			moneyLabel.Text = this.rankupInfo.PayPrice.ToString();
			UISprite moneyIcon = this.levelupWindowObject.transform.Find("Balloon/Icon_Money").GetComponent<UISprite>();
			moneyIcon.spriteName = "icon001";
			moneyIcon.MakePixelPerfect();
		}
		else
		{
			UISysFontLabel moneyLabel = this.levelupWindowObject.transform.Find("Balloon/Label_Money").GetComponent<UISysFontLabel>();
			moneyLabel.Text = this.rankupInfo.CoinPrice.ToString();
			UISprite moneyIcon = this.levelupWindowObject.transform.Find("Balloon/Icon_Money").GetComponent<UISprite>();
			moneyIcon.spriteName = "icon000";
			moneyIcon.MakePixelPerfect();
		}
		UISprite sprite = this.levelupWindowObject.transform.Find("Panel/Left/Building_Old").GetComponent<UISprite>();
		// Both thumbnails are set by SetSprite coroutines, because the atlas may still be loading.
		base.StartCoroutine(this.SetSprite(sprite, this.mapObject.id.ToString("X8") + "_th"));
		sprite = this.levelupWindowObject.transform.Find("Panel/Right/Building_New").GetComponent<UISprite>();
		base.StartCoroutine(this.SetSprite(sprite, this.rankupInfo.ID.ToString("X8") + "_th"));
		UISysFontLabel label = this.levelupWindowObject.transform.Find("Balloon/Label_Time").GetComponent<UISysFontLabel>();
		label.Text = this.LevelupTimeString(this.rankupInfo.BuildTime);
		label = this.levelupWindowObject.transform.Find("Panel/Left/Label_Money").GetComponent<UISysFontLabel>();
		label.Text = this.itemInfo.get_money.ToString();
		label = this.levelupWindowObject.transform.Find("Panel/Left/Label_Time").GetComponent<UISysFontLabel>();
		label.Text = this.LevelupTimeString(this.itemInfo.get_time);
		label = this.levelupWindowObject.transform.Find("Panel/Right/Label_Money").GetComponent<UISysFontLabel>();
		label.Text = this.rankupInfo.get_money.ToString();
		label = this.levelupWindowObject.transform.Find("Panel/Right/Label_Time").GetComponent<UISysFontLabel>();
		label.Text = this.LevelupTimeString(this.rankupInfo.get_time);
		UIButtonMessage button = this.levelupWindowObject.transform.Find("Button_ok").GetComponent<UIButtonMessage>();
		// The OK and back buttons send RankupOK or RankupCancel to this object by name, so those
		// method names must not change.
		button.target = base.gameObject;
		button.functionName = "RankupOK";
		button = this.levelupWindowObject.transform.Find("Button_back").GetComponent<UIButtonMessage>();
		button.target = base.gameObject;
		button.functionName = "RankupCancel";
	}

	private IEnumerator SetSprite(UISprite sprite, string name)
	{
		while (this.thmAtlas == null)
		{
			yield return null;
		}
		if (this.bDestroy)
		{
			yield break;
		}
		sprite.atlas = this.thmAtlas.GetComponent<UIAtlas>();
		sprite.spriteName = name;
		sprite.MakePixelPerfect();
		GameObjectUtil.FixThumbnailAtlasScale(sprite.transform);
		yield break;
	}

	/// <summary>
	/// Formats seconds as HH:MM:SS. For example, 3725 gives 01:02:05.
	/// </summary>
	private string LevelupTimeString(int time)
	{
		int hours = time / 3600;
		int minutes = time % 3600 / 60;
		int seconds = time % 60;
		return hours.ToString("D2") + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2");
	}

	/// <summary>
	/// The request is sent with the current server time and no callback. The building is then
	/// ranked up locally, and the player returns to the game without waiting for the server's
	/// reply.
	/// </summary>
	private void RankupOK()
	{
		if (this.rankupInfo.PayPrice > 0L)
		{
			ulong unixTimeServerTime = MCSystem.GetUnixTimeServerTime();
			ReqPaymentLvupShop reqPaymentLvupShop = (ReqPaymentLvupShop)TalroraNetCommand.REQ_PAYMENT_LVUP_SHOP.ToRequest();
			reqPaymentLvupShop.item_template_id = (uint)this.mapObject.id;
			reqPaymentLvupShop.item_index_x_y = this.mapObject.itemIndex;
			reqPaymentLvupShop.time = (uint)unixTimeServerTime;
			reqPaymentLvupShop.Connect(null, 1000);
			this.mapObject.Rankup(this.rankupInfo.ID);
			this.OnGoGame();
		}
		else
		{
			ulong unixTimeServerTime = MCSystem.GetUnixTimeServerTime();
			ReqLvupShop reqLvupShop = (ReqLvupShop)TalroraNetCommand.REQ_LVUP_SHOP.ToRequest();
			reqLvupShop.item_template_id = (uint)this.mapObject.id;
			reqLvupShop.item_index_x_y = this.mapObject.itemIndex;
			reqLvupShop.time = (uint)unixTimeServerTime;
			reqLvupShop.Connect(null, 1000);
			this.mapObject.Rankup(this.rankupInfo.ID);
			this.OnGoGame();
		}
		// CoinPrice and PayPrice are both deducted locally, and GetCoinXP receives the negative
		// coin amount at the building's position.
		GameDataManager.AddMoney(-this.rankupInfo.CoinPrice);
		GameDataManager.AddTicket(-this.rankupInfo.PayPrice);
		Map.sharedInstance.GetCoinXP(this.mapObject.gameObject.transform.localPosition, -this.rankupInfo.CoinPrice, 0);
	}

	private void RankupCancel()
	{
		UnityEngine.Object.Destroy(this.levelupWindowObject);
		TutorialCompletion.topScene = TutorialCompletion.SceneID.SubWindowShopSale;
	}

	/// <summary>
	/// Marks the tutorial scene as a dialog. A non-positive cost is denied, and a shortfall offers
	/// the market instead.
	/// </summary>
	private void OnEndTime()
	{
		TutorialCompletion.topScene = TutorialCompletion.SceneID.Dialog;
		if (this.localTicket <= 0)
		{
			SoundPlayer.PlaySE(SoundPlayer.SE.DENY);
			return;
		}
		if (GameDataManager.PlayerInfo.total_ticket < (ulong)((long)this.localTicket))
		{
			SoundPlayer.PlaySE(SoundPlayer.SE.DENY);
			PopUpWindowFactory.CreateYesNoLocalize("MARKET_005", delegate
			{
				this.OnGoMarket();
			}, delegate
			{
				TutorialCompletion.topScene = TutorialCompletion.SceneID.SubWindowShopSale;
			}, false);
			return;
		}
		SoundPlayer.PlaySE(SoundPlayer.SE.FRIENDLY);
		PopUpWindowFactory.CreateYesNo(string.Format(Localization.instance.Get("GARDENING_003"), new object[0]), delegate
		{
			// The state is checked again at confirmation because the sale may have ended while the
			// dialog was open. Setting endTime to the server time completes the sale locally after
			// the tickets are deducted and the request is sent.
			if (this.mapObject.state == MapObjectPutList.State.ShopSale)
			{
				GameDataManager.AddTicket(-this.localTicket);
				ulong unixTimeServerTime = MCSystem.GetUnixTimeServerTime();
				ReqPaymentReceiveProceeds reqPaymentReceiveProceeds = (ReqPaymentReceiveProceeds)TalroraNetCommand.REQ_PAYMENT_RECEIVE_PROCEEDS.ToRequest();
				reqPaymentReceiveProceeds.item_template_id = (uint)this.mapObject.id;
				reqPaymentReceiveProceeds.item_index_x_y = this.mapObject.itemIndex;
				reqPaymentReceiveProceeds.time = (uint)unixTimeServerTime;
				reqPaymentReceiveProceeds.Connect(null, 1000);
				this.mapObject.endTime = (long)unixTimeServerTime;
				this.OnGoGame();
			}
		}, delegate
		{
			TutorialCompletion.topScene = TutorialCompletion.SceneID.SubWindowShopSale;
		}, false);
	}
}
