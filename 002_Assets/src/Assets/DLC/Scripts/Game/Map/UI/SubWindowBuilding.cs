/*
 * Construction-progress window for one map object passed in through Init before Start runs. Start
 * fills the title and ticket cost and loads the thumbnail atlas asynchronously. Update closes the
 * window once the object leaves the Building state, and otherwise refreshes remaining time,
 * progress and ticket cost each frame while panning the camera. OnEndTime lets the player spend
 * tickets to finish construction at once, after a balance check and a confirmation.
 */
using UnityEngine;

public class SubWindowBuilding : SubWindow
{
	public		UISlider		sliderProgress;
	public		UISysFontLabel	labelTitle;
	public		UISysFontLabel	labelTime;
	public		UISysFontLabel	labelTicket;
	public		UISprite		spriteThumbnail;
	public		Transform		ticketButton;
	
	private			MapObject			mapObject;
	private			int					localTicket;
	private			MapObjectInfo.Item	itemInfo;

	/// <summary>
	/// Must be called before Start, which reads mapObject and its template with no null check.
	/// </summary>
	public	void	Init(MapObject _mapObject)
	{
		mapObject	= _mapObject;
	}
	
	#region Script lifecycle

	private void Start()
	{
		TutorialCompletion.topScene = TutorialCompletion.SceneID.SubWindowBuilding;
		
		OpenPlayerInfo();

		itemInfo	= mapObject.templateData;
		// The finish cost is cached so that Update rewrites the label only when the cost changes.
		localTicket	= mapObject.GetEndTimeTicket(itemInfo.end_payment);

		labelTitle.Text		= Localization.instance.Get("ITEM_NAME_"+mapObject.id.ToString("X8"));
		labelTicket.Text	= localTicket.ToString();

		UICamera.allowInput	= true;
		
		TalroraApp.SharedInstance.MapAssetManager.Load("Thm_Building_Atlas" + Talrora.ClientDefine.AssetBundleExtension,
			(bundle, IsError) =>
			{
				if(IsError || bundle == null) return;
				// The load can finish after the window is gone; bDestroy stops it from parenting
				// the atlas to a destroyed object.
				if(bDestroy) return;
				var	o = Instantiate(bundle) as GameObject;
				o.transform.parent		= transform;

				// The scale is saved before MakePixelPerfect resizes the sprite, then passed to
				// FixScale afterwards.
				Vector3	vPos	= spriteThumbnail.transform.localScale;
				spriteThumbnail.atlas	= o.GetComponent<UIAtlas>();
				spriteThumbnail.spriteName	= mapObject.id.ToString("X8")+"_th";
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
		
		// Destroy is deferred by the engine, so the rest of this frame still runs after OnGoGame.
		if(mapObject.state != MapObjectPutList.State.Building)
		{
			OnGoGame();
		}

		labelTime.Text		= SubWindow.TimeToString(mapObject.GetTimeLeft());
		sliderProgress.sliderValue	= mapObject.GetTimeRate();
		
		var	ticket	= mapObject.GetEndTimeTicket(itemInfo.end_payment);
		if(ticket != localTicket)
		{
			localTicket			= ticket;
			labelTicket.Text	= localTicket.ToString();
		}
		
		// Subtracting (-160, -48) adds 160 and 48 screen pixels, so centring the camera there
		// leaves the object 160 pixels left of and 48 below screen centre; the clamp keeps the
		// camera inside its bounds.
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
	/// Marks a dialog as the top tutorial scene; either No button puts SubWindowBuilding back. With
	/// too few tickets, the market prompt appears instead of the payment confirmation.
	/// </summary>
	private void OnEndTime()
	{
		TutorialCompletion.topScene = TutorialCompletion.SceneID.Dialog;

		if((long)Talrora.GameDataManager.PlayerInfo.total_ticket < localTicket)
		{
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
			Talrora.PopUpWindowFactory.CreateYesNoLocalize(
				"MARKET_005",
				() => { OnGoMarket(); },
				() => {
					TutorialCompletion.topScene = TutorialCompletion.SceneID.SubWindowBuilding;
				}
			);
		}
		else
		{
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
			Talrora.PopUpWindowFactory.CreateYesNo(
				string.Format(Localization.instance.Get("GARDENING_003")),
				() => {
					// The state is checked again because construction may have finished while the
					// dialog was open, and paying then would charge for nothing.
					if(mapObject.state	== MapObjectPutList.State.Building)
					{
						Talrora.GameDataManager.AddTicket(-localTicket);
						var	tick	= MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime();
						//--------------------------------------
						// サーバーに通信
						//--------------------------------------
						var req	= (Talrora.Net.ReqPaymentEndSetObject)Talrora.Net.TalroraNetCommandExtension.ToRequest(Talrora.Net.TalroraNetCommand.REQ_PAYMENT_END_SET_OBJECT);
						req.item_template_id	= (uint)mapObject.id;
						req.item_index_x_y		= mapObject.itemIndex;
						req.time				= (uint)tick;
						
						req.Connect(null);

						// Setting the end time to the server time just sent makes the object count
						// as finished right away, with no wait for a reply.
						mapObject.endTime		= (long)tick;
						OnGoGame();
					}
				},
				() => {
					TutorialCompletion.topScene = TutorialCompletion.SceneID.SubWindowBuilding;
				}
			);
		}
	}
	
	#endregion
}
