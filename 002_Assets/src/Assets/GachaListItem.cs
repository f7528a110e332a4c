/*
 * One entry in the reward list, showing the single reward kind of a template row chosen by
 * DisplayType. Init must run before Start. Start fills the name, rarity stars, icon and full
 * marker, then either colors the text as obtained and hides the not-obtained cover, or disables
 * the entry's animation. Item entries load their thumbnail once the Gacha object's building atlas
 * is ready. A click passes the template row to the delegate.
 */
using UnityEngine;
using System.Collections;
using Talrora.Net;

public class GachaListItem : MonoBehaviour
{
	/// <summary>
	/// None is 0 and Item is 1, which differs from GachaGetPop.DisplayType, where Ticket is 1.
	/// </summary>
	public enum DisplayType
	{
		None = 0,
		
		Item = 1,				// 建物とか
		Ticket,					// チケット
		Money,					// おさいせん
		Exp,					// コイン
		TicketPiece,			// チケット獲得度
	}
	
	public UISysFontLabel labelItemName;
	public GameObject notGetGo;
	public UISprite spriteIcon;
	public UISprite[] spriteRanks;
	public Color openColor;
	public UISysFontLabel labelMulti;

	public GameObject goFull;

	private tm_gacha_item_list_list item;
	private bool isGet;
	private Gacha gachaObj;
	private GachaListItem.DisplayType type; // Contentsタイプ
	private System.Action<tm_gacha_item_list_list> onClickDelegate;

	public void Init(tm_gacha_item_list_list _item, bool _isGet, Gacha _gachaObj, GachaListItem.DisplayType _type, System.Action<tm_gacha_item_list_list> onClick)
	{
		this.item = _item;
		this.isGet = _isGet;
		this.gachaObj = _gachaObj;
		this.type = _type;
		this.onClickDelegate = onClick;
	}
	
	void Start()
	{
		SetLabel();
		SetRare();
		SetIcon();
		SetFull();
		
		if (this.isGet)
		{
			notGetGo.SetActive(false);
			labelItemName.color = this.openColor;
			labelMulti.color = this.openColor;
		}
		else
		{
			if (this.animation != null)
			{
				this.animation.enabled = false;
			}
		}
	}
	
	private void SetLabel()
	{
		labelMulti.enabled = false;
		switch (this.type)
		{
			case GachaListItem.DisplayType.Item:
				// Each case repeats the test used when entries were made. If the test fails the
				// name label is left unchanged.
				if (this.item.get_item > 0 && this.item.get_item_count > 0)
				{
					labelItemName.Text = Localization.instance.Get("ITEM_NAME_"+this.item.get_item.ToString("X8"));
					labelMulti.enabled = true;
					labelMulti.Text = "×"+this.item.get_item_count.ToString();
				}
				break;
				
			case GachaListItem.DisplayType.Ticket:
				if (this.item.get_ticket > 0)
				{
					labelItemName.Text = string.Format(Localization.instance.Get("GACHA_011"), this.item.get_ticket);
				}
				break;
				
			case GachaListItem.DisplayType.Money:
				if (this.item.get_money > 0)
				{
					labelItemName.Text = string.Format(Localization.instance.Get("GACHA_010"), this.item.get_money);
				}
				break;
				
			case GachaListItem.DisplayType.Exp:
				if (this.item.get_exp > 0)
				{
					labelItemName.Text = string.Format(Localization.instance.Get("GACHA_012"), this.item.get_exp);
				}
				break;
				
			case GachaListItem.DisplayType.TicketPiece:
				if (this.item.get_ticket_piece > 0)
				{
					labelItemName.Text = string.Format(Localization.instance.Get("GACHA_013"), this.item.get_ticket_piece);
				}
				break;
				
			// Reached for None, which clears the name.
			default:
				labelItemName.Text = string.Empty;
				break;
		}
	}
	
	private void SetRare()
	{
		for (int i = 0; i < spriteRanks.Length; i++)
		{
			// With rarity 3 and five sprites this gives Rank_Star01 to Rank_Star03 and then two
			// Rank_Blank.
			spriteRanks[i].spriteName = item.rarity > i ? "Rank_Star"+(i+1).ToString("00") : "Rank_Blank";
		}
	}
	
	private void SetIcon()
	{
		switch (this.type)
		{
			case GachaListItem.DisplayType.Item:
				if (this.item.get_item > 0 && this.item.get_item_count > 0)
				{
					// The icon stays hidden until LoadThumbnail assigns the thumbnail sprite.
					spriteIcon.enabled = false;
					StartCoroutine(LoadThumbnail());
				}
				break;
				
			case GachaListItem.DisplayType.Ticket:
				if (this.item.get_ticket > 0)
				{
					spriteIcon.spriteName = "icon001_Big";
				}
				break;
				
			case GachaListItem.DisplayType.Money:
				if (this.item.get_money > 0)
				{
					spriteIcon.spriteName = "icon000_Big";
				}
				break;
				
			case GachaListItem.DisplayType.Exp:
				if (this.item.get_exp > 0)
				{
					spriteIcon.spriteName = "icon002_Big";
				}
				break;
				
			case GachaListItem.DisplayType.TicketPiece:
				if (this.item.get_ticket_piece > 0)
				{
					spriteIcon.spriteName = "icon005_Big";
				}
				break;
		}
	}
	
	private void SetFull()
	{
		if (this.goFull == null)
		{
			return;
		}
		
		bool bIsFull = false;
		if (this.type == GachaListItem.DisplayType.Item)
		{
			MapObjectInfo.Item item = MapObjectInfo.GetItemFromID(this.item.get_item);
			// A set_max of 999 never shows the marker. Otherwise the item is full once its build
			// count reaches set_max, e.g. set_max 2 with 2 built.
			if (item != null && item.set_max != 999)
			{
				bIsFull = MapObjectPutList.GetItemBuildCount(item.ID) >= item.set_max;
			}
		}
		
		this.goFull.SetActive(bIsFull);
	}
	
	private IEnumerator LoadThumbnail()
	{
		// ガシャのアトラスヒモづけされるまで待つ
		while (gachaObj.BuildingThumbAtlas == null)
		{
			yield return null;
		}
		
		// The scale is read before MakePixelPerfect changes it and then passed to FixScale
		// afterwards.
		Vector3 baseScale = this.spriteIcon.transform.localScale;
		
		spriteIcon.enabled = true;
		spriteIcon.atlas = gachaObj.BuildingThumbAtlas;
		spriteIcon.spriteName = this.item.get_item.ToString("X8")+"_th";
		spriteIcon.MakePixelPerfect();
		GameObjectUtil.FixThumbnailAtlasScale(spriteIcon.transform);
		GameObjectUtil.FixScale(baseScale, spriteIcon.transform);
	}
	
	/// <summary>
	/// The whole template row is passed, not the displayed kind, so the details window chooses its
	/// own kind from the row.
	/// </summary>
	private void OnClick()
	{
		if (this.onClickDelegate != null)
		{
			this.onClickDelegate(this.item);
		}
	}
}
