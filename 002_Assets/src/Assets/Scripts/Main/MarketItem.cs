/*
 * Builds one shop tile from a shop list row. Init loads the item template and sets the thumbnail,
 * new-arrival badges, lock overlays and price label, and packs every reason the item cannot be
 * placed into the bit field unlockFlag. Init also wires the tile's button to SelectItem, which
 * reads those bits to choose a refusal sound, a prompt that switches to the ticket or coin tab, or
 * handing the item id to the placement menu and closing the market. LateUpdate shrinks the tile as
 * it moves away from x = 0.
 */
using UnityEngine;
using Talrora;
using Talrora.Net;

public class MarketItem : MonoBehaviour
{
	public MapObjectInfo.Item itemInfo;
	public tm_npc_shop_list_list shopInfo;
	public int itemID;
	/// <summary>
	/// Bits are 1 for an unmet unlock condition, 2 for too few coins, 4 for too few tickets and 8
	/// for a reached build limit. For example, a locked item the player also lacks tickets for
	/// holds 5.
	/// </summary>
	public int unlockFlag;

	public static MainMenuController menu;

	private void Awake( )
	{
		// The field is static and shared by every tile, and each Awake looks it up again, so an
		// object named "Menus" with a MainMenuController must exist when a tile is created.
		menu = GameObject.Find( "Menus" ).GetComponent<MainMenuController>();
	}

	public void Init( tm_npc_shop_list_list _shopInfo )
	{
		shopInfo = _shopInfo;
		itemID = shopInfo.item_template_id;
		itemInfo = MapObjectInfo.GetItemFromID( itemID );
		{
			UISprite thumbnail = transform.Find( "Root/thumbnail" ).GetComponent<UISprite>();
			thumbnail.atlas = Market.thmAtlas.GetComponent<UIAtlas>();
			// Sprite names use the id as eight uppercase hex digits, so id 255 gives
			// "000000FF_th".
			thumbnail.spriteName = itemID.ToString( "X8" ) + "_th";
			thumbnail.MakePixelPerfect();
			GameObjectUtil.FixThumbnailAtlasScale( thumbnail.transform );
		}
		// A new_arrived of 0 hides both badges, 1 shows New, and any other value shows New2.
		if( shopInfo.new_arrived == 0 )
		{
			transform.Find( "Root/New" ).gameObject.SetActive( false );
			transform.Find( "Root/New2" ).gameObject.SetActive( false );
		}
		else
		if( shopInfo.new_arrived == 1 )
		{
			transform.Find( "Root/New" ).gameObject.SetActive( true );
			transform.Find( "Root/New2" ).gameObject.SetActive( false );
		}
		else
		{
			transform.Find( "Root/New" ).gameObject.SetActive( false );
			transform.Find( "Root/New2" ).gameObject.SetActive( true );
		}
		UISysFontLabel unlockLevelLabel;
		{	// 解放条件 ボタンを塞ぐ。
			tm_unlock_trigger_info unlockTriggerList = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_unlock_trigger_info>();
			tm_unlock_trigger_info_list unlockTriggerInfo = unlockTriggerList.GetFromID( itemID ); // 解放条件
			// When the item has no unlock rule, or its rule is already met, the lock overlay is
			// hidden and bit 1 stays clear.
			if( unlockTriggerInfo == null )
			{
				transform.Find( "Root/Unlock" ).gameObject.SetActive( false );
			}
			else
			if( unlockTriggerInfo.Unlock() )
			{	// 解放条件をクリア
				transform.Find( "Root/Unlock" ).gameObject.SetActive( false );
			}
			else
			{	// 未クリア解放条件を表示
				unlockLevelLabel = transform.Find( "Root/Unlock/Level" ).GetComponent<UISysFontLabel>();
				// Only unlock type 0 writes text; other types keep the label's existing text but
				// still set bit 1.
				if( unlockTriggerInfo.unlock_type == 0 )
				{	// Lv○解放
					unlockLevelLabel.Text = string.Format( Localization.instance.Get( "MARKET_006" ), unlockTriggerInfo.unlock_value );
				}
				unlockFlag = 1;
			}
		}
		if( GameDataManager.PlayerInfo.money < itemInfo.CoinPrice )
		{	// お金足りない
			unlockFlag |= 2;
		}
		if( GameDataManager.PlayerInfo.total_ticket < itemInfo.PayPrice )
		{	// チケット足りない
			unlockFlag |= 4;
		}
		// A set_max of 999 skips the build count check; otherwise bit 8 is set once the existing
		// count reaches set_max.
		if( itemInfo.set_max == 999 )
		{	// 建設制限が無い
			// 条件無し
		}
		else
		{
			if( MapObjectPutList.GetItemBuildCount( itemID ) >= itemInfo.set_max )
			{	// 建設制限に達している
				unlockFlag |= 8;
			}
		}
		// Masking with 9 shows the build-limit overlay only when bit 8 is set and bit 1 is clear.
		// A flag of 8 shows it, while a flag of 9 hides it so that only the unlock overlay
		// appears.
		if( ( unlockFlag & ( 1 | 8 ) ) == 8 )
		{	// 建設制限に達している
			unlockLevelLabel = transform.Find( "Root/Unlock2/Level" ).GetComponent<UISysFontLabel>();
			unlockLevelLabel.Text = string.Format( Localization.instance.Get( "MARKET_009" ) );
		}
		else
		{	// 条件無し
			transform.Find( "Root/Unlock2" ).gameObject.SetActive( false );
		}
		UIButtonMessage uibm = transform.Find( "Root" ).GetComponent<UIButtonMessage>();
		uibm.target = gameObject;
		uibm.functionName = "SelectItem";
		UISysFontLabel money = transform.Find( "Root/money" ).GetComponent<UISysFontLabel>();
		// A nonzero payment is shown with the icon001 sprite swapped in; otherwise price is shown
		// with the prefab's own icon.
		if( shopInfo.payment != 0 )
		{
			money.Text = "" + shopInfo.payment;
			UISprite coin = transform.Find( "Root/coin" ).GetComponent<UISprite>();
			coin.spriteName = "icon001";
		}
		else
		{
			money.Text = "" + shopInfo.price;
		}
		// The price turns red when either the coin bit or the ticket bit is set.
		if( ( unlockFlag & ( 2 | 4 ) ) != 0 )
		{
			money.color = new Color( 1, 0, 0, 1 );
		}
	}

	private void SelectItem( )
	{
		// The tutorial gate comes first, and when it refuses, no sound or prompt plays.
		if( TutorialCompletion.UnlockItem( itemID ) == false )
		{
			return;
		}
		// Bits are checked in the order 1, 4, 2, so a flag of 6 prompts for tickets, not coins.
		// Only a flag of 0 places the item, and a flag of just 8 falls to the final branch, which
		// only plays the refusal sound.
		if( ( unlockFlag & 1 ) != 0 )
		{	// 解放条件を満たしていない
			SoundPlayer.PlaySE( SoundPlayer.SE.Sys_Disable );
		}
		else
		if( ( unlockFlag & 4 ) != 0 )
		{	// チケットが足りない
			SoundPlayer.PlaySE( SoundPlayer.SE.Sys_Disable );
			PopUpWindowFactory.CreateYesNoLocalize(
				"MARKET_005"
				, () => Market.SelectTabTicket()
				, () => { }
			);
		}
		else
		if( ( unlockFlag & 2 ) != 0 )
		{	// コインが足りない
			SoundPlayer.PlaySE( SoundPlayer.SE.Sys_Disable );
			PopUpWindowFactory.CreateYesNoLocalize(
				"MARKET_004"
				, () => Market.SelectTabCoin()
				, () => { }
			);
		}
		else
		if( unlockFlag == 0 )
		{
			SoundPlayer.PlaySE( SoundPlayer.SE.Sys_Enable );

			// The id is stored before the placement menu opens, and the market is destroyed last.
			PutMenuController.SetPutItemID( itemID );
			menu.GoPutMenu( null );
			Market.instance.Destroy();
		}
		else
		{
			SoundPlayer.PlaySE( SoundPlayer.SE.Sys_Disable );
		}
	}

	private void SelectItemUnlock( )
	{
	}

	private void LateUpdate()
	{
		// 表示座標で拡縮する(?
        float screenWidth = 1280.0f;
		// Scale falls linearly with |x|: x = 640 gives 0.5, and any |x| of 1280 or more clamps to
		// 0.
		float s = ( screenWidth - Mathf.Abs( transform.position.x ) ) / screenWidth;
		s = Mathf.Clamp( s, 0.0f, 1.0f );
		transform.Find( "Root" ).localScale = new Vector3( s, s, 1.0f );
	}
}
