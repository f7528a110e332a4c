/*
 * Shop tile that trades tickets for coins. Init sets the thumbnail, badge and ticket price and
 * binds the button to SelectItem, and Update recolors the price every frame against the live
 * ticket count. SelectItem refuses during tutorial play, when coins would pass 99999999, or when
 * tickets are short. Otherwise it asks for confirmation, sends the exchange request and adjusts
 * local balances.
 */
using UnityEngine;
using Talrora;
using Talrora.Net;

public class MarketItemCoin : MonoBehaviour
{
	public MapObjectInfo.Item itemInfo;
	public tm_change_money_list_list shopInfo;
	public int itemID;
	public int unlockFlag;
	private UISysFontLabel moneyLabel;

	public static MainMenuController menu;

	private void Awake( )
	{
		menu = GameObject.Find( "Menus" ).GetComponent<MainMenuController>();
	}

	public void Init( tm_change_money_list_list _shopInfo )
	{
		shopInfo = _shopInfo;
		itemID = shopInfo.item_template_id;
		{
			UISprite thumbnail = transform.Find( "Root/thumbnail" ).GetComponent<UISprite>();
			// For example, id 16 gives "coin_00000010".
			thumbnail.spriteName = "coin_" + itemID.ToString("X8");
		}

		// Any nonzero new_arrived shows the single New badge.
		if( shopInfo.new_arrived == 0 )
		{
			transform.Find( "Root/New" ).gameObject.SetActive( false );
		}
		else
		{
			transform.Find( "Root/New" ).gameObject.SetActive( true );
		}

		transform.Find( "Root/NoPurchase" ).gameObject.SetActive( false );
		// SelectItem and Update compare the live ticket count rather than this bit, so the tile
		// reacts to balance changes made after Init.
		if( GameDataManager.PlayerInfo.total_ticket < shopInfo.payment )
		{	// チケット足りない
			unlockFlag |= 4;
		}

		UIButtonMessage uibm = transform.Find( "Root" ).GetComponent<UIButtonMessage>();
		uibm.target = gameObject;
		uibm.functionName = "SelectItem";
		moneyLabel = transform.Find( "Root/money" ).GetComponent<UISysFontLabel>();
		moneyLabel.Text = "" + shopInfo.payment;
	}

    void Update()
    {
		// Because this runs every frame, the price turns red or back as soon as the ticket balance
		// changes.
		if( GameDataManager.PlayerInfo.total_ticket < shopInfo.payment )
		{	// チケット足りない
			moneyLabel.color = new Color( 1, 0, 0, 1 );
		}
		else
		{	// 文字をデフォルト色に戻す
			moneyLabel.color = new Color( 0.352941176f, 0.215686275f, 0.117647059f, 1 );
		}
    }

	private void SelectItem( )
	{
		if( TutorialCompletion.PlayFlag() )
		{
			// プレイ中は使用できない
			return;
		}
		// The coin cap is checked before tickets. Money 99999000 plus shopInfo.money 1000 gives
		// 100000000, which shows MARKET_014 even when tickets suffice.
		if( ( GameDataManager.PlayerInfo.money + shopInfo.money ) > 99999999 )
		{
			SoundPlayer.PlaySE( SoundPlayer.SE.Sys_Disable );
			PopUpWindowFactory.CreateOkLocalize( "MARKET_014" );
		}
		else
		if( ( GameDataManager.PlayerInfo.total_ticket < shopInfo.payment ) )
		{	// チケットが足りない
			SoundPlayer.PlaySE( SoundPlayer.SE.Sys_Disable );
			PopUpWindowFactory.CreateYesNoLocalize(
				"MARKET_005"
				, () => Market.SelectTabTicket()
				, () => { }
			);
		}
		else
		{
			SoundPlayer.PlaySE( SoundPlayer.SE.Sys_Enable );
			PopUpWindowFactory.CreateYesNo(
				string.Format( Localization.instance.Get( "GARDENING_003" ) )
				, () =>
				{
					// Local balances change right after Connect, which gets no callback. The
					// market's ticket label is refreshed last so that it reads the new count.
					ReqPaymentChange api = (ReqPaymentChange)TalroraNetCommand.REQ_PAYMENT_CHANGE.ToRequest();
					api.item_template_id = (uint)itemID;
					api.time = (uint)MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime();
					api.Connect();
					GameDataManager.AddTicket( -shopInfo.payment );
					GameDataManager.AddMoney( shopInfo.money );
					Market.instance.UpdateTicketLabel();
				}
				, () => { }
			);
		}
	}

	private void LateUpdate()
	{
		// 表示座標で拡縮する(?
        float screenWidth = 1280.0f;
		float s = ( screenWidth - Mathf.Abs( transform.position.x ) ) / screenWidth;
		s = Mathf.Clamp( s, 0.0f, 1.0f );
		transform.Find( "Root" ).localScale = new Vector3( s, s, 1.0f );
	}
}
