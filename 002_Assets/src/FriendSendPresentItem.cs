/*
 * One entry in the present list. It shows its cost and what the friend receives, checks that the
 * player can pay, asks for confirmation, then passes the entry to the parent FriendSendPresent.
 * Init must run before Start, because the labels read the stored entry.
 */
using UnityEngine;
using Talrora;
using Talrora.Net;



/// <summary>
/// プレゼント送信スクロールの子
/// </summary>
public class FriendSendPresentItem : MonoBehaviour
{
	/// <summary>
	/// 価格
	/// </summary>
	public UISysFontLabel label;

	/// <summary>
	/// 説明
	/// </summary>
	public UISysFontLabel labelSend;

	FriendSendPresent parent;
	tm_friend_shop_list_list item;
	roc_friend_player_info friendPlayerInfo;

	public void Init(FriendSendPresent _parent, tm_friend_shop_list_list _item, roc_friend_player_info fpi)
	{
		this.parent = _parent;
		this.item = _item;
		this.friendPlayerInfo = fpi;
	}

	// Use this for initialization
	void Start()
	{
		InitLabel();
		InitSendLabel();
	}

	void InitLabel()
	{
		// Ticket cost takes priority; the coin price is shown only when payment is zero or less.
		if (item.payment > 0)
			label.Text = item.payment.ToString();
		else
			label.Text = item.price.ToString();
	}

	void InitSendLabel()
	{
		// Only the first positive reward among ticket, money and exp is described; if none is
		// positive, the label keeps its prefab text.
		if (item.send_ticket > 0)
		{
			labelSend.Text = string.Format(Localization.instance.Get("FRIENDTOWN_003"), item.send_ticket);
		}
		else if (item.send_money > 0)
		{
			labelSend.Text = string.Format(Localization.instance.Get("FRIENDTOWN_002"), item.send_money);
		}
		else if (item.send_exp > 0)
		{
			labelSend.Text = string.Format(Localization.instance.Get("FRIENDTOWN_001"), item.send_exp);
		}
	}

	// 送信の確認
	void OnClickItem()
	{
		// Input is locked while the shortage popup is open and unlocked again by its OK handler.
		if (item.payment > 0 && Talrora.GameDataManager.PlayerInfo.total_ticket < item.payment)
		{
			UICamera.allowInput = false;
			Talrora.PopUpWindowFactory.CreateOkLocalize("FRIENDTOWN_005", () => { UICamera.allowInput = true; }, false);
		}
		else if (item.price > 0 && Talrora.GameDataManager.PlayerInfo.money < item.price)
		{
			UICamera.allowInput = false;
			Talrora.PopUpWindowFactory.CreateOkLocalize("FRIENDTOWN_006", () => { UICamera.allowInput = true; }, false);
		}
		else
		{
			ConfirmDialog();
		}
	}

	void ConfirmDialog()
	{
		// On Yes, input stays locked until the response callback in SendReq restores it; No
		// restores it at once.
		UICamera.allowInput = false;

		// With no friend info, the name is left empty.
		string str = string.Format(Localization.instance.Get("FRIENDTOWN_004"), (object) (this.friendPlayerInfo != null ? this.friendPlayerInfo.player_name : string.Empty));
		if (item.payment > 0)
		{
			// チケット表記
			str = str + "\n" + Localization.instance.Get("FRIENDTOWN_007");
		}
		else if (item.price > 0)
		{
			// ゴールド表記
			str = str + "\n" + Localization.instance.Get("FRIENDTOWN_008");
		}

		Talrora.PopUpWindowFactory.CreateYesNo(str, () => { Req(); }, () => { UICamera.allowInput = true; });
	}

	void Req()
	{
		parent.SendReq(item);
	}
}
