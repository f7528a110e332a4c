/*
 * Builds a scrolling list of friend present items from the friend shop template and sends the
 * chosen present to the friend player read from the net cache. Start keeps that cached friend
 * info, which SendReq then uses for the target id and the popup name. Items with a zero draw flag
 * are dropped, the rest are ordered by view priority, and each one is handed this component
 * through Init. Payment above zero selects the ticket prefab and the payment request; anything
 * else selects the coin prefab and the buy request. Every response refreshes FriendTown's present
 * button and destroys this panel, so FriendTown must be set before a send.
 */
using UnityEngine;
using System.Linq;
using Talrora;
using Talrora.Net;



/// <summary>
/// プレゼント送信スクロールの親
/// </summary>
public class FriendSendPresent : MonoBehaviour
{
	/// <summary>
	/// 戻るボタンのコライダー
	/// </summary>
	public Collider buttonBackCollider;

	/// <summary>
	/// コインを消費するアイテムのプレハブ
	/// </summary>
	public GameObject friendPresentItemCoin;

	/// <summary>
	/// 施設利用券を消費するアイテムのプレハブ
	/// </summary>
	public GameObject friendPresentItemTicket;

	/// <summary>
	/// スクロールビューのコンポーネント
	/// </summary>
	public ScrollViewController scrollView;

	public FriendTown FriendTown { get; set; }

	Talrora.Net.roc_friend_player_info friendPlayerInfo;
	void Start()
	{
		friendPlayerInfo = Talrora.Net.Cache.TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_friend_player_info) as roc_friend_player_info;

		// 作成する要素数によってスクロールを有効化
		UIDraggablePanel panel = scrollView.gameObject.GetComponent<UIDraggablePanel>();
		// Dragging stays off unless more than six items are listed; at seven or more, the x axis
		// is enabled.
		panel.scale = Vector3.zero;

		// 対象となるアイテム一覧を作る
		var items = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_friend_shop_list>();
		if (items != null)
		{
			var list = items.items.Where(p => p.draw_flag != 0).OrderBy(p => p.view_priority).ToArray();

			int i = 0;
			foreach (var itemInfo in list)
			{
				// For example, payment 3 uses the ticket prefab and payment 0 uses the coin
				// prefab.
				GameObject go = Instantiate(itemInfo.payment > 0 ? friendPresentItemTicket : friendPresentItemCoin) as GameObject;
				go.name = "ListItem_" + i;

				FriendSendPresentItem item = go.GetComponent<FriendSendPresentItem>();
				if (item != null)
				{
					item.Init(this, itemInfo, this.friendPlayerInfo);
				}

				scrollView.AddItem(go);
				i++;
			}

			if (list.Length > 6)
			{
				panel.scale = Vector3.right;
			}
		}
	}

	// 戻るボタンイベント
	void OnClickBack()
	{
		CameraController.bFlag = true;
		buttonBackCollider.enabled = false;

		gameObject.SetActive(false);
		Destroy(gameObject);
	}

	// 送信リクエスト
	public void SendReq(tm_friend_shop_list_list item)
	{
		// With no cached friend info, nothing is sent and the send count is left unchanged.
		if (friendPlayerInfo == null)
			return;

		// 送信回数+1
		if ( GameDataManager.TotalInfo != null ) {
			GameDataManager.TotalInfo.AddSendPresentCount( 1 );
		}

		if (item.payment > 0)
		{
			var req = TalroraNetCommand.REQ_PAYMENT_FRIEND_PRESENT.ToRequest() as ReqPaymentFriendPresent;
			req.target_player_id = friendPlayerInfo.player_id;
			req.item_template_id = (uint) item.item_template_id;
			req.Connect((bool IsError, TalroraNetResponse res) =>
			{
				if (!IsError)
				{
					Talrora.PopUpWindowFactory.CreateOk(string.Format(Localization.instance.Get("FRIENDTOWN_010"), friendPlayerInfo.player_name));
					// Local state is updated only on success: here tickets drop by the item's
					// payment.
					friendPlayerInfo.is_send_present = 1;
					GameDataManager.AddTicket(-(int) item.payment);
				}

				// This also runs on error, so the panel always closes and input comes back.
				FriendTown.UpdatePresentButton();
				OnClickBack();
				UICamera.allowInput = true;
			});
		}
		else
		{
			var req = TalroraNetCommand.REQ_BUY_FRIEND_PRESENT.ToRequest() as ReqBuyFriendPresent;
			req.target_player_id = friendPlayerInfo.player_id;
			req.item_template_id = (uint) item.item_template_id;
			req.Connect((bool IsError, TalroraNetResponse res) =>
			{
				if (!IsError)
				{
					Talrora.PopUpWindowFactory.CreateOk(string.Format(Localization.instance.Get("FRIENDTOWN_010"), friendPlayerInfo.player_name));
					friendPlayerInfo.is_send_present = 1;
					// The coin path deducts the item's price, not its payment.
					GameDataManager.AddMoney(-(int) item.price);
				}

				FriendTown.UpdatePresentButton();
				OnClickBack();
				UICamera.allowInput = true;
			});
		}
	}
}
