/*
 * Shop tile for either a store ticket pack or a free reward entry. Init binds a store product and
 * its shop row, computes bPurchase from the ticket cap and wires SelectItem, while InitRewardItem
 * marks the tile as the reward entry and wires SelectItemReward instead. SelectItem registers the
 * tile with Market, locks input, shows the loading overlay and runs RequestPaymentStart. That
 * coroutine asks the server to open a payment, caches the answer under the product identifier,
 * then starts the store purchase. UpdatePurchaseState re-evaluates the cap later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;

public class MarketItemPurchase : MonoBehaviour
{
	public GameObject goThumbnail;
	public GameObject goMoney;
	public GameObject goNew;
	public GameObject goNew2;
	public GameObject goNoPurchase;
	public int Ticket_ID;

	private StoreKitProduct productInfo;
	private apple_shop_info purchaseInfo;
	private Color originColor;
	/// <summary>
	/// True when the tile may be bought; false dims the thumbnail and shows the NoPurchase overlay.
	/// </summary>
	private bool bPurchase = true;

	public bool IsRewardItem { get; private set; }

	/// <summary>
	/// 報酬アイテム用の初期化
	/// </summary>
	public void InitRewardItem( )
	{
		IsRewardItem = true;
		// The reward entry is always purchasable, and UpdatePurchaseState never recomputes
		// bPurchase for it.
		bPurchase = true;

		// 見た目とかオマケで付けておく
		UISysFontLabel money = goMoney.GetComponent<UISysFontLabel>();
		money.Text = string.Empty;
		UISprite thumbnail = goThumbnail.GetComponent<UISprite>();
		thumbnail.spriteName = "ticket_" + "Free";
		originColor = thumbnail.color;
		goNew.SetActive( false );
		goNew2.SetActive( false );
		DispNoPurchase( bPurchase );

		UIButtonMessage uibm = transform.Find( "Root" ).GetComponent<UIButtonMessage>();
		uibm.target = gameObject;
		uibm.functionName = "SelectItemReward";
	}

	/// <summary>
	/// 報酬アイテム Tap
	/// </summary>
	private void SelectItemReward( )
	{
		SoundPlayer.PlaySE( SoundPlayer.SE.Sys_Enable );
		// Input stays locked until the server replies, and TapRewardReturn then unlocks it one
		// second later, on error too.
		UICamera.allowInput = false;

		// 報酬アイテム Tap
		TalroraNetCommandExtension.ToRequest( TalroraNetCommand.REQ_ADD_REWARD_CHECK_COUNT ).Connect( ( bool IsError, TalroraNetResponse res ) =>
		{
			StartCoroutine( TapRewardReturn() );
			if( IsError ) return ;

			// When the offer plugin is enabled, its offer list is shown. Otherwise, only for the
			// Japanese language, the screen fades out and the reward ads scene is pushed; other
			// languages get nothing beyond the input unlock.
			if( ClientDefine.IsUseTapjoy == true && TapjoyPlugin.IsEnable == true )
			{
				if( GoogleAnalytics.instance && TutorialCompletion.PlayFlag() == false ){GoogleAnalytics.instance.LogEvent( "Market", "tap_free_ticket" );}
				TapjoyPlugin.SetUserID( GameDataManager.PlayerInfo.player_id.ToString() );
				TapjoyPlugin.ShowOffers();
			}
			else if( NCLanguageHelper.GetCurrentLanguage() == NCLanguage.Japanese )
			{
				// Unity Ads 呼び出し
				if( GoogleAnalytics.instance && TutorialCompletion.PlayFlag() == false ){GoogleAnalytics.instance.LogEvent( "Market", "tap_free_ticket" );}
				UICamera.allowInput = false;
				Fade.SharedInstance.Out( 0.5f, () =>
				{

					TalroraApp.SharedInstance.SceneManager.PushScene("Scene_RewardAds");

				});
			}
		} );
	}
	private IEnumerator TapRewardReturn( )
	{
		yield return new WaitForSeconds( 1 );
		UICamera.allowInput = true;
	}

	/// <summary>
	/// アイテムID
	/// </summary>
	public int ID
	{
		get
		{
			// int.MaxValue marks the reward entry, and 0 means no shop row has been bound yet.
			if( IsRewardItem == true )
			{
				return int.MaxValue;
			}
			if( purchaseInfo == null )
			{
				return 0;
			}
			return (int)purchaseInfo.item_template_id;
		}
	}

	/// <summary>
	/// アイテムタイトル名称
	/// </summary>
	public string Title
	{
		get
		{
			if( IsRewardItem == true )
			{
				return Localization.instance.Get( "MARKET_017" );
			}
			if( productInfo == null )
			{
				return string.Empty;
			}
			return productInfo.title;
		}
	}

	/// <summary>
	/// 付与チケット数
	/// </summary>
	public uint TicketNum
	{
		get
		{
			// Returns 0 without a shop row, so the reward entry adds nothing to the cap check.
			if( purchaseInfo == null )
			{
				return 0;
			}
			return purchaseInfo.ticket;
		}
	}

	public void Init( StoreKitProduct _productInfo, apple_shop_info _purchaseInfo )
	{
		productInfo = _productInfo;
		purchaseInfo = _purchaseInfo;

		// Cap check example: 9990 tickets plus a 10-ticket pack gives 10000, which is above 9999,
		// so the pack is disabled.
		bPurchase = GameDataManager.PlayerInfo.total_ticket + TicketNum <= 9999;

		UISysFontLabel money = goMoney.GetComponent<UISysFontLabel>();
		money.Text = productInfo.formattedPrice;
		money.AppleFontName = string.Empty;
		UISprite thumbnail = goThumbnail.GetComponent<UISprite>();
		thumbnail.spriteName = "ticket_" + ID.ToString("X8");
		// The undimmed color is saved so that dimming can be undone later and never compounds.
		originColor = thumbnail.color;
		if( bPurchase == false )
		{
			thumbnail.color = new Color( originColor.r / 2, originColor.g / 2, originColor.b / 2, originColor.a );
		}
		// A new_arrived of 1 shows New, 2 shows New2, and any other value shows neither.
		goNew.SetActive( purchaseInfo.new_arrived == 1 );
		goNew2.SetActive( purchaseInfo.new_arrived == 2 );
		DispNoPurchase( bPurchase );

		UIButtonMessage uibm = transform.Find( "Root" ).GetComponent<UIButtonMessage>();
		uibm.target = gameObject;
		uibm.functionName = "SelectItem";
	}

	private void SelectItem( )
	{
		if( bPurchase == false )
		{
			SoundPlayer.PlaySE( SoundPlayer.SE.Sys_Disable );
			return;
		}

		SoundPlayer.PlaySE( SoundPlayer.SE.Sys_Enable );

		// The tile's id goes to Market, and a fresh Ticket_ID is taken from it before the request
		// starts.
		Market.instance.ReceiveTicketID( ID );
		
		// 開始時にユニークなIDを割り当てる
		Ticket_ID = Market.instance.SendTicketID();

		UICamera.allowInput = false;
		SystematicLoading.Create();
		StartCoroutine( RequestPaymentStart() );
	}

	private IEnumerator RequestPaymentStart()
	{
        MCDebug.Log("============================== PaymentStart ========================================");

		ReqIosPaymentStart req = TalroraNetCommand.REQ_IOS_PAYMENT_START.ToRequest() as ReqIosPaymentStart;
		req.item_template_id = (int)purchaseInfo.item_template_id;
		req.Connect();
		// Polls once per frame until the request finishes.
		while( req.IsConnecting )
			yield return null;

		// On error the loading overlay and input lock are removed; on success this method leaves
		// both in place.
		if( req.IsError )
		{
			SystematicLoading.Destroy();
			UICamera.allowInput = true;
			yield break;
		}

		roc_payment_ios_start ro = req.Response.Result[ServerClassCode.roc_payment_ios_start] as roc_payment_ios_start;
		// The server's start response is cached under the product identifier before the store
		// purchase begins.
		ReceiptIDCacheManager.SharedInstance.Add( productInfo.productIdentifier, ro );
		ReceiptIDCacheManager.SharedInstance.PrintReceiptList();
		
		// Apple応答後の処理
		PaymentProduct( productInfo.productIdentifier, 1 );

		// 課金処理が正常に完了し、アイテム取得・コレクションの記録を行った場合はフラグオフ。
		if( PlayerPrefs.HasKey( purchaseInfo.apple_id ) && PlayerPrefs.GetInt( purchaseInfo.apple_id ) == 1 )
		{
			// Reached only when the key exists and holds 1; the 0 is saved at once.
			PlayerPrefs.SetInt( purchaseInfo.apple_id, (int)0 );
			PlayerPrefs.Save();
		}

		if( GoogleAnalytics.instance && TutorialCompletion.PlayFlag() == false ){GoogleAnalytics.instance.LogMarket( "Market", "purchase_ticket", purchaseInfo.item_template_id.ToString("X8") );}
	}

	private void PaymentProduct( string productIdentifier, int quantity )
	{
		// Always asks the store for quantity 1, and the quantity argument is not passed on.
		StoreKitBinding.purchaseProduct( productIdentifier, 1 );
	}

	public void UpdatePurchaseState()
	{
		if( IsRewardItem == false )
		{
			// Reward entries keep bPurchase true, while store packs recompute the cap against the
			// current balance.
			bPurchase = GameDataManager.PlayerInfo.total_ticket + TicketNum <= 9999;
		}

		UISprite thumbnail = goThumbnail.GetComponent<UISprite>();
		if( bPurchase == false )
		{
			// Halves the RGB of the saved original color and keeps its alpha.
			thumbnail.color = new Color( originColor.r / 2, originColor.g / 2, originColor.b / 2, originColor.a );
		}
		else
		{
			thumbnail.color = originColor;
		}

		DispNoPurchase( bPurchase );
	}

	private void DispNoPurchase( bool _bPurchase )
	{
		// The overlay is shown only when the tile cannot be bought, and its text is set only then.
		goNoPurchase.SetActive( _bPurchase == false );
		if( _bPurchase == false )
		{
			UISysFontLabel label = goNoPurchase.GetComponentInChildren<UISysFontLabel>();
			label.Text = Localization.instance.Get( "MARKET_009" );
		}
	}

	private void LateUpdate()
	{
		// 表示座標で拡縮する(?)
        float screenWidth = 1280.0f;
		// x = 320 gives 0.75 and x = 0 gives 1. Here the tile's own transform is scaled rather
		// than Root.
		float s = ( screenWidth - Mathf.Abs( transform.position.x ) ) / screenWidth;
		transform.localScale = new Vector3( s, s, 1.0f );
	}
}
