/*
 * Shows details for one login-bonus entry, chosen by whichever reward field is positive, and
 * closes when OK is tapped. Init must supply the parent LoginStamp and the entry before Start
 * runs; a null entry closes the window at once. Currency-like rewards hide goWindItem, while an
 * item reward hides goWindOther and fills build and yield stats from MapObjectInfo. The item
 * thumbnail loads asynchronously from the parent's atlas. bDestroy keeps that coroutine and
 * repeated OK taps from acting after the window closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;

public class LoginStampItemWindow : MonoBehaviour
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

	private LoginStamp loginStamp;

	private tm_login_bonus_item_info_list item;

	private bool bDestroy;

	public void Init(LoginStamp parent, tm_login_bonus_item_info_list _item)
	{
		loginStamp = parent;
		item = _item;
	}

	// Use this for initialization
	void Awake()
	{
		bDestroy = false;
	}

	void Start()
	{
		// Closing here skips the UICamera.allowInput reset at the end of Start.
		if (item == null)
		{
			OnClickOk();
			return;
		}

		// Checks run in the order ticket, money, exp, ticket piece, item, and only the first
		// positive one is shown. For example, ticket 0 and money 500 shows the coin text formatted
		// with 500. An item needs both a positive template id and a positive count; if nothing
		// matches, the labels keep their prefab text.
		labelInfo.Text = string.Empty;

		//チケットがもらえる場合
		if (item.get_ticket > 0)
		{
			labelItemName.Text = Localization.instance.Get("PRESENTGET_003");
			spriteThumbnail.enabled = true;
			spriteThumbnail.spriteName = "icon001_Big";

			goWindItem.SetActive(false);
			labelItemNum.enabled = false;

			labelItemExpla.Text = string.Format(Localization.instance.Get("GACHA_011"), item.get_ticket);
		}
		// コインがもらえる場合
		else if (item.get_money > 0)
		{
			labelItemName.Text = Localization.instance.Get("PRESENTGET_004");
			spriteThumbnail.enabled = true;
			spriteThumbnail.spriteName = "icon000_Big";

			goWindItem.SetActive(false);
			labelItemNum.enabled = false;

			labelItemExpla.Text = string.Format(Localization.instance.Get("GACHA_010"), item.get_money);
		}
		// 経験値がもらえる場合
		else if (item.get_exp > 0)
		{
			labelItemName.Text = Localization.instance.Get("LOGIN_012");
			spriteThumbnail.enabled = true;
			spriteThumbnail.spriteName = "icon002_Big";

			goWindItem.SetActive(false);
			labelItemNum.enabled = false;

			labelItemExpla.Text = string.Format(Localization.instance.Get("GACHA_012"), item.get_exp);
		}
		//庭ミッション解放権がもらえる場合
		else if (item.get_ticket_piece > 0)
		{
			labelItemName.Text = Localization.instance.Get("GARDENING_006");
			spriteThumbnail.enabled = true;
			spriteThumbnail.spriteName = "icon005_Big";

			goWindItem.SetActive(false);
			labelItemNum.enabled = false;

			labelItemExpla.Text = string.Format(Localization.instance.Get("GACHA_013"), item.get_ticket_piece);
		}
		//アイテムがもらえる場合
		else if (item.get_item_template_id > 0 && item.get_item_count > 0)
		{
			labelItemName.Text = Localization.instance.Get("ITEM_NAME_" + item.get_item_template_id.ToString("X8"));
			StartCoroutine(SetItemThumbnail((uint)item.get_item_template_id));

			goWindOther.SetActive(false);

			MapObjectInfo.Item info = MapObjectInfo.GetItemFromID(item.get_item_template_id);
			// Without template data, the item count and the stats window are hidden, leaving only
			// the name and thumbnail.
			if (info == null)
			{
				MCDebug.Log("info == null!!! id=" + item.get_item_template_id.ToString("X"));
				labelItemNum.enabled = false;
				goWindItem.SetActive(false);
			}
			else
			{
				labelConstruction.Text = Market.InformationTimerToString(info.BuildTime);
				labelExp.Text = Market.InformationValueToString(info.BuildXP);
				labelPlusCoin.Text = Market.InformationValueToString(info.get_money);
				labelPlusTime.Text = Market.InformationTimerToString(info.get_time);
				labelPlusExp.Text = Market.InformationValueToString(info.get_exp);
				labelItemNum.Text = Market.InformationLimitNumber(info);

				string itemInfo = Localization.instance.Get("ITEM_TEXT_" + info.ID.ToString("X8"));
				// A localized value of "-" is skipped, so labelInfo stays empty.
				if (itemInfo != "-")
				{
					labelInfo.Text = itemInfo;
				}
			}
		}

		UICamera.allowInput = true;
	}

	/// <summary>
	/// Uses the same frame-by-frame wait for the parent's atlas; bDestroy is checked once after the
	/// wait ends.
	/// </summary>
	private IEnumerator SetItemThumbnail(uint item_template_id)
	{
		while (loginStamp.ItemThumbnailAtlas == null)
			yield return null;
		if (bDestroy)
			yield break;

		Vector3 baseScale = spriteThumbnail.transform.localScale;
		spriteThumbnail.enabled = true;
		spriteThumbnail.atlas = loginStamp.ItemThumbnailAtlas;
		spriteThumbnail.spriteName = item_template_id.ToString("X8") + "_th";
		spriteThumbnail.MakePixelPerfect();

		GameObjectUtil.FixThumbnailAtlasScale(spriteThumbnail.transform);
		GameObjectUtil.FixScale(baseScale, spriteThumbnail.transform);
	}

	/// <summary>
	/// bDestroy makes a second tap harmless and tells the thumbnail coroutine not to proceed.
	/// </summary>
	private void OnClickOk()
	{
		if (bDestroy)
		{
			return;
		}

		bDestroy = true;
		Destroy(gameObject);
	}
}
