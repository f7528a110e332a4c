/*
 * Flower-growing window that keeps its target object, seed id, seed info and ticket cost in static
 * fields. The static Init sets the object before Start runs. Start reads the seed data, applies
 * any template boost to coin or exp, and loads the thumbnail atlas. Update closes the window and
 * any open payment dialog once growth ends, and otherwise refreshes time, progress, cost and
 * camera. OnEndTime lets the player pay tickets to harvest at once.
 */
using UnityEngine;

public class SubWindowGrowFlower : SubWindow
{
	public		UISlider		sliderProgress;
	public		UISysFontLabel	labelTitle;
	public		UISysFontLabel	labelCoin;
	public		UISysFontLabel	labelExp;
	public		UISysFontLabel	labelTime;
	public		UISysFontLabel	labelTicket;
	public		UISprite		spriteThumbnail;
	
	private		PopUpWindowYesNo				paymentEndDialog;

	/// <summary>
	/// These fields are static, so they are shared by every instance and keep their values after
	/// the window closes until Init and Start set them again.
	/// </summary>
	private	static	int							localTicket;
	private	static	MapObject					mapObject;
	private	static	int							itemID;
	private static	Talrora.Net.tm_seed_info_list	itemInfo;

	public	static	void	Init(MapObject _mapObject)
	{
		mapObject	= _mapObject;
	}
	
	#region Script lifecycle
	
	private void Start()
	{
		OpenPlayerInfo();

		var	itemSeedInfo	= TalroraApp.SharedInstance.ItemTemplateManager.Get<Talrora.Net.tm_seed_info>();

		itemID	= mapObject.putData.flowerId;
		itemInfo= itemSeedInfo.GetFromID(itemID);

		// The finish cost is based on the seed's payment value, not on the map template.
		localTicket	= mapObject.GetEndTimeTicket(itemInfo.get_now_payment);

		var coin	= itemInfo.get_money;
		var exp		= itemInfo.get_exp;
		
		// 増幅確認
		switch(mapObject.templateData.boostType)
		{
			// Type 3 scales exp and type 4 scales coin by a percentage with integer division:
			// get_exp 33 with boostValue 150 gives 33*150/100 = 49.
			case 3:
			{
				exp	= itemInfo.get_exp * mapObject.templateData.boostValue / 100;
				break;
			}
			case 4:
			{
				coin	= itemInfo.get_money * mapObject.templateData.boostValue / 100;
				break;
			}
			default:{ break; }
		}

		labelTitle.Text		= Localization.instance.Get("ITEM_NAME_"+itemID.ToString("X8"));
		labelTicket.Text	= localTicket.ToString();
		labelCoin.Text		= coin.ToString();
		labelExp.Text		= exp.ToString();
		// 通常価格と異なっているなら、色を変更する
		if(coin != itemInfo.get_money)
		{
			// Blue marks a boosted value; a boostValue of 100 leaves the value unchanged, so no
			// colour is applied.
			labelCoin.color	= new Color(0.0f, 0.0f, 1.0f, 1.0f);
		}
		if(exp != itemInfo.get_exp)
		{
			labelExp.color	= new Color(0.0f, 0.0f, 1.0f, 1.0f);
		}
		
		UICamera.allowInput	= true;
		
		TalroraApp.SharedInstance.MapAssetManager.Load("Thm_Gardening_Atlas" + Talrora.ClientDefine.AssetBundleExtension,
			(bundle, IsError) =>
			{
				if(IsError || bundle == null) return;
				if(bDestroy) return;
				var	o = Instantiate(bundle) as GameObject;
				o.transform.parent		= transform;

				Vector3	vPos	= spriteThumbnail.transform.localScale;
				spriteThumbnail.atlas	= o.GetComponent<UIAtlas>();
				spriteThumbnail.spriteName	= itemID.ToString("X8")+"_th";
				spriteThumbnail.MakePixelPerfect();
				GameObjectUtil.FixThumbnailAtlasScale(spriteThumbnail.transform);
				GameObjectUtil.FixScale(vPos, spriteThumbnail.transform);
			}
		);
	}
	
	private void Update()
	{
		if(!mapObject)
		{
			return;
		}
		
		if(mapObject.state != MapObjectPutList.State.GrowFlower)
		{
			// The open payment confirmation is destroyed so it cannot stay on screen after growth
			// has ended.
			if(paymentEndDialog != null)
			{
				Destroy(paymentEndDialog.gameObject);
				paymentEndDialog	= null;
			}
			// The static cost is reset so the next window does not start from this stale value.
			localTicket	= 0;
			OnGoGame();
		}
		
		labelTime.Text			= SubWindow.TimeToString(mapObject.GetTimeLeft());
		sliderProgress.sliderValue	= mapObject.GetTimeRate();

		var	tick		= mapObject.GetEndTimeTicket(itemInfo.get_now_payment);
		
		if(tick != localTicket)
		{
			localTicket			= tick;
			labelTicket.Text	= localTicket.ToString();
		}
		
		Vector3	vPos	= CameraController.CameraClipingClamp(
			GetWorldOffsetScreenPoint(
				mapObject.transform.localPosition,
				new Vector3(-160.0f, -48.0f, 0.0f)
			)
		);
		CameraFocus(vPos);
	}
	
	#endregion

	#region Callbacks
	
	/// <summary>
	/// Unlike the building window, this does not change the tutorial top scene. The confirmation is
	/// stored so that Update can close it if growth ends first.
	/// </summary>
	private void OnEndTime()
	{
		if((long)Talrora.GameDataManager.PlayerInfo.total_ticket < localTicket)
		{
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
			Talrora.PopUpWindowFactory.CreateYesNoLocalize(
				"MARKET_005",
				() => { OnGoMarket(); },
				() => { }
			);
		}
		else
		{
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
			paymentEndDialog = Talrora.PopUpWindowFactory.CreateYesNoLocalize(
				"GARDENING_003",
				() => {
					// Growth may have ended while the dialog was open, so payment goes ahead only
					// if the object is still growing; the request also carries the seed id.
					if(mapObject.state == MapObjectPutList.State.GrowFlower)
					{
						Talrora.GameDataManager.AddTicket(-localTicket);
						var	tick	= MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime();
						//--------------------------------------
						// サーバーに通信
						//--------------------------------------
						var req	= (Talrora.Net.ReqPaymentHarvestFlower)Talrora.Net.TalroraNetCommandExtension.ToRequest(Talrora.Net.TalroraNetCommand.REQ_PAYMENT_HARVEST_FLOWER);
						req.item_template_id	= (uint)mapObject.id;
						req.item_index_x_y		= mapObject.itemIndex;
						req.seed_id				= (uint)mapObject.putData.flowerId;
						req.time				= (uint)tick;

						req.Connect(null);

						mapObject.endTime	= (long)tick;

						OnGoGame();
					}
				},
				() => { }
			);
		}
	}

	#endregion
}
