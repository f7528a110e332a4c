/*
 * Details window for one gacha reward row. Start checks the reward kinds in a fixed order (ticket,
 * money, exp, ticket piece, item) and shows only the first that is set, so a row with several
 * rewards shows just that one. The non-item kinds use a fixed icon and hide the item stats panel.
 * The item kind hides the other panel, fills build stats from MapObjectInfo and loads its
 * thumbnail in a coroutine. Start ends by turning back on the input the list turned off before
 * opening the window. bDestroy stops OnClickOk from destroying twice and stops the thumbnail
 * coroutine once the window is closing.
 */
using UnityEngine;
using System.Collections;
using Talrora.Net;

public class GachaItemWindow : MonoBehaviour
{
	public GameObject goWindItem;
	public GameObject goWindOther;
	public UISysFontLabel labelItemName;
	public UISprite spriteThumbnail;
	public UISysFontLabel labelConstruction;
	public UISysFontLabel labelExp;
	public UISysFontLabel labelPlusCoin;
	public UISysFontLabel labelPlusTime;
	public UISysFontLabel labelPlusExp;
	public UISysFontLabel labelItemNum;
	public UISysFontLabel labelItemExpla;
	public UISysFontLabel labelInfo;
	
	private Gacha gacha;
	private tm_gacha_item_list_list item;
	/// <summary>
	/// Set once the window starts closing. It is checked by OnClickOk and by the thumbnail
	/// coroutine after its wait.
	/// </summary>
	private bool bDestroy;
	
	public void Init(Gacha parent, tm_gacha_item_list_list _item)
	{
		this.gacha = parent;
		this.item = _item;
	}
	
	void Awake()
	{
		bDestroy = false;
	}
	
	void Start()
	{
		if (item == null)
		{
			OnClickOk();
			return;
		}
		
		// Cleared first, so only item rows with real localized text show any info.
		this.labelInfo.Text = string.Empty;
		
		if (item.get_ticket > 0)
		{
			this.labelItemName.Text = Localization.instance.Get("PRESENTGET_003");
			this.spriteThumbnail.enabled = true;
			this.spriteThumbnail.spriteName = "icon001_Big";
			this.goWindItem.SetActive(false);
			this.labelItemNum.enabled = false;
			this.labelItemExpla.Text  = string.Format(Localization.instance.Get("GACHA_011"), this.item.get_ticket);
		}
		else if (item.get_money > 0)
		{
			this.labelItemName.Text = Localization.instance.Get("PRESENTGET_004");
			this.spriteThumbnail.enabled = true;
			this.spriteThumbnail.spriteName = "icon000_Big";
			this.goWindItem.SetActive(false);
			this.labelItemNum.enabled = false;
			this.labelItemExpla.Text = string.Format(Localization.instance.Get("GACHA_010"), this.item.get_money);
		}
		else if (item.get_exp > 0)
		{
			this.labelItemName.Text = Localization.instance.Get("LOGIN_012");
			this.spriteThumbnail.enabled = true;
			this.spriteThumbnail.spriteName = "icon002_Big";
			this.goWindItem.SetActive(false);
			this.labelItemNum.enabled = false;
			this.labelItemExpla.Text = string.Format(Localization.instance.Get("GACHA_012"), this.item.get_exp);
		}
		else if (item.get_ticket_piece > 0)
		{
			this.labelItemName.Text = Localization.instance.Get("GARDENING_006");
			this.spriteThumbnail.enabled = true;
			this.spriteThumbnail.spriteName = "icon005_Big";
			this.goWindItem.SetActive(false);
			this.labelItemNum.enabled = false;
			this.labelItemExpla.Text = string.Format(Localization.instance.Get("GACHA_013"), this.item.get_ticket_piece);
		}
		else if (item.get_item > 0 && item.get_item_count > 0)
		{
			this.labelItemName.Text = Localization.instance.Get("ITEM_NAME_"+item.get_item.ToString("X8"));
			StartCoroutine(SetItemThumbnail((uint)item.get_item));
			this.goWindOther.SetActive(false);
			// Without map data for the id, the stats panel is hidden and only the name and
			// thumbnail remain.
			MapObjectInfo.Item _item = MapObjectInfo.GetItemFromID(item.get_item);
			if (_item == null)
			{
				this.goWindItem.SetActive(false);
			}
			else
			{
				this.labelConstruction.Text = Market.InformationTimerToString(_item.BuildTime);
				this.labelExp.Text          = Market.InformationValueToString(_item.BuildXP);
				this.labelPlusCoin.Text     = Market.InformationValueToString(_item.get_money);
				this.labelPlusTime.Text     = Market.InformationTimerToString(_item.get_time);
				this.labelPlusExp.Text      = Market.InformationValueToString(_item.get_exp);
				this.labelItemNum.Text      = Market.InformationLimitNumber(_item);
				string txt = Localization.instance.Get ("ITEM_TEXT_" + _item.ID.ToString ("X8"));
				// A "-" from localization is treated as no description, which leaves the info
				// label empty.
				if (txt != "-")
				{
					this.labelInfo.Text = txt;
				}
			}
		}
		
		UICamera.allowInput = true;
	}
	
	private IEnumerator SetItemThumbnail(uint item_template_id)
	{
		while (gacha.GachaThumbAtlas == null)
		{
			yield return null;
		}
		
		// The window may have been closed while the coroutine was waiting, so nothing is touched
		// after that.
		if (bDestroy)
		{
			yield break;
		}
		
		// The scale is read before MakePixelPerfect changes it and then passed to FixScale
		// afterwards.
		Vector3 baseScale = this.spriteThumbnail.transform.localScale;
		
		this.spriteThumbnail.enabled = true;
		this.spriteThumbnail.atlas = gacha.BuildingThumbAtlas;
		this.spriteThumbnail.spriteName = item_template_id.ToString("X8")+"_th";
		this.spriteThumbnail.MakePixelPerfect();
		GameObjectUtil.FixThumbnailAtlasScale(this.spriteThumbnail.transform);
		GameObjectUtil.FixScale(baseScale, this.spriteThumbnail.transform);
		
		
	}
	
	private void OnClickOk()
	{
		// A second call after the first has started the destroy does nothing.
		if (bDestroy)
		{
			return;
		}
		bDestroy = true;
		
		GameObject.Destroy(this.gameObject);
	}
}
