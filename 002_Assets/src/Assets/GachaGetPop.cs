/*
 * Shows the popup for one gacha result. The reward kind passed in picks the icon and message, and
 * the result's gacha id and index look up the template row whose rarity fills the rarity sprites.
 * Init must run before Start, since it stores the result and also reads the template row. For item
 * results the thumbnail is set once the Gacha object's building atlas exists, and the XP widgets
 * are filled but stay hidden until EnableXP. Input comes back on when the popup's animation ends,
 * and OnClickOk turns it off again, runs the finished delegate and destroys the popup.
 */
using UnityEngine;
using System.Collections;
using Talrora.Net;

public class GachaGetPop : MonoBehaviour
{
	public UISprite spriteGetItem;
	public UISysFontLabel labelMessage;
	public UISprite spriteXp;
	public UISysFontLabel labelXp;
	public UISysFontLabel labelMulti;
	public UISprite[] spriteRare;

	
	/// <summary>
	/// Values run Ticket 1, Money 2, Exp 3, TicketPiece 4, Item 5. GachaListItem.DisplayType puts
	/// Item at 1 and Ticket at 2, so the two enums cannot be converted by value.
	/// </summary>
	public enum DisplayType
	{
		Ticket = 1,				// チケット
		Money,					// おさいせん
		Exp,					// コイン
		TicketPiece,			// チケット獲得度

		Item,					// アイテム
	}
	
	// ガシャ結果情報
	private roc_get_gacha_info gachaInfo;
	private tm_gacha_item_list_list templateData;
	private DisplayType displayType;
	private System.Action finishedDelegate;
	private Gacha gachaObj;
	
	public void Init(DisplayType _displayType, roc_get_gacha_info _gachaInfo, System.Action _finishedDelegate, Gacha _gachaObj)
	{
		this.displayType = _displayType;
		this.gachaInfo   = _gachaInfo;
		this.finishedDelegate = _finishedDelegate;
		this.gachaObj    = _gachaObj;
		
		tm_gacha_item_list gachaItems = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_gacha_item_list>();
		// This stays null when no row matches, and the rarity loop in Start then shows only
		// blanks.
		this.templateData = gachaItems.Get(this.gachaInfo.gacha_id, this.gachaInfo.get_index);
	}
	
	void Awake()
	{
		// Awake runs on instantiation, before the caller's Init, so these start hidden for every
		// type. Only EnableXP shows them, and only for Item.
		this.spriteXp.enabled = false;
		this.labelXp.enabled = false;
		this.labelMulti.enabled = false;
	}
    void Start()
	{
		switch (this.displayType)
		{
			case DisplayType.Ticket:
				this.spriteGetItem.spriteName = "icon001_Big";
				this.labelMessage.Text = string.Format(Localization.instance.Get("GACHA_006"), this.gachaInfo.get_ticket.ToString());
				break;
			case DisplayType.Money:
				this.spriteGetItem.spriteName = "icon000_Big";
				this.labelMessage.Text = string.Format(Localization.instance.Get("GACHA_005"), this.gachaInfo.get_money.ToString());
				break;
			case DisplayType.Exp:
				this.spriteGetItem.spriteName = "icon002_Big";
				this.labelMessage.Text = string.Format(Localization.instance.Get("GACHA_007"), this.gachaInfo.get_exp.ToString());
				break;
			case DisplayType.TicketPiece:
				this.spriteGetItem.spriteName = "icon005_Big";
				this.labelMessage.Text = string.Format(Localization.instance.Get("GACHA_008"), this.gachaInfo.get_ticket_piece.ToString());
				break;
				
			case DisplayType.Item:
				// The coroutine waits for the atlas, while the message text is set at once.
				StartCoroutine(WaitLoadAtlas());
				this.labelMessage.Text = string.Format(Localization.instance.Get("GACHA_009"), Localization.instance.Get("ITEM_NAME_"+this.gachaInfo.get_item.ToString("X8")));
				this.labelMulti.Text = "×"+this.gachaInfo.get_item_count.ToString();
				this.SetExp();
				break;
		}
		
		for (int i = 0; i < this.spriteRare.Length; i++)
		{
			// With rarity 2 and three sprites this sets "Rare_Icon01", "Rare_Icon02",
			// "Rare_Blank".
			this.spriteRare[i].spriteName = this.templateData != null && this.templateData.rarity > i ? "Rare_Icon0"+(i+1).ToString() : "Rare_Blank";
		}
		
		StartCoroutine(WaitAnimation());
	}
	
	private IEnumerator WaitLoadAtlas()
	{
		// ガシャのアトラスヒモづけされるまで待つ
		while (gachaObj.BuildingThumbAtlas == null)
		{
			yield return null;
		}
		
		this.spriteGetItem.atlas = this.gachaObj.BuildingThumbAtlas;
		this.spriteGetItem.spriteName = this.gachaInfo.get_item.ToString("X8")+"_th";
		this.spriteGetItem.MakePixelPerfect();
		GameObjectUtil.FixThumbnailAtlasScale(this.spriteGetItem.transform);
	}
	
	private IEnumerator WaitAnimation()
	{
		// When there is no enabled animation, the coroutine runs straight through and input comes
		// back on during Start itself.
		if(this.animation != null && this.animation.enabled == true)
		{
			while(this.animation.isPlaying)
			{
				yield return null;
			}
		}
		
		UICamera.allowInput = true;
	}
	
	private void OnClickOk()
	{
		// Input stays off after this popup is gone until other code turns it back on.
		UICamera.allowInput = false;
		if (this.finishedDelegate != null)
		{
			finishedDelegate();
		}
		GameObject.Destroy(gameObject);
	}
	
	private void SetExp()
	{
		MapObjectInfo.Item item = MapObjectInfo.GetItemFromID(this.gachaInfo.get_item);
		if (item == null)
		{
			return;
		}
		
		// XP is per-unit build XP times the count received, e.g. 30 × 2 gives "+60". An unknown
		// item leaves the label as it was.
		labelXp.Text = "+" + (item.BuildXP * this.gachaInfo.get_item_count).ToString();
	}
	
	private void EnableXP()
	{
		if (this.displayType == DisplayType.Item)
		{
			spriteXp.enabled = true;
			labelXp.enabled = true;
			labelMulti.enabled = true;
		}
	}
}
