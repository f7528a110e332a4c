/*
 * Handles the watering can shown over a friend's planter. Start hides the one-shot watering
 * object. Click grants a random reward, plays the watering animation, then destroys the can once
 * the animation stops. Reward reads the friend info held by FriendWatering.SharedInstance, so that
 * object must exist when Click runs.
 */
using UnityEngine;
using System.Collections;
using MeldavelMC.Unity;
using Talrora;
using Talrora.Net;

/// <summary>
/// 魔法のジョウロ
/// </summary>
public class FriendMagicWateringCan : MonoBehaviour
{
	/// <summary>
	/// ジョウロ撒き
	/// </summary>
	public GameObject waterCan_Do;

	/// <summary>
	/// ジョウロループ
	/// </summary>
	public GameObject waterCan_Loop;

	void Start()
	{
		waterCan_Do.SetActive(false);
	}

	/// <summary>
	/// ジョウロクリック
	/// </summary>
	public void Click()
	{
		Reward();

		SoundPlayer.PlaySE(SoundPlayer.SE.Watering);
		// Detaching from the planter leaves the can at its current world position on its own while
		// the animation plays.
		transform.parent = null;
		waterCan_Loop.SetActive(false);
		waterCan_Do.SetActive(true);
		waterCan_Do.animation.enabled = true;
		// Once makes the clip end, so the isPlaying loop in WaitAnimation finishes.
		waterCan_Do.animation.wrapMode = WrapMode.Once;

		StartCoroutine(WaitAnimation());
	}

	IEnumerator WaitAnimation()
	{
		while (waterCan_Do.animation.isPlaying)
		{
			yield return null;
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// 報酬受け取り
	/// </summary>
	void Reward()
	{
		// フレンド水やりボーナス情報
		var fti = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_friend_tap_bonus_info>();
		if (fti == null)
			return;

		// 施設利用券が付与できるかどうか
		bool bRate100 = false;
		// 現在のUNIX TIMEを取得
		ulong unix = MCSystem.GetUnixTimeServerTime();
		// Ticket rewards become possible once at least 86400 seconds have passed since the stored
		// time. For example, last 1000 and now 87400 give exactly 86400 and qualify. A stored time
		// later than now wraps to a huge unsigned value and also qualifies.
		if ( (ulong)( (long)unix - GameDataManager.PlayerInfo.last_friend_tap_time ) >= 86400 ) {
			bRate100 = true;
		}

		// 報酬をランダムに取得
		var bonus = fti.GetRandom(bRate100);
		if (bonus == null)
			return;

		// 施設利用券付与日時
		if ( ( bonus.get_ticket > 0 ) || ( bonus.get_ticket_piece > 0 ) ) {
			// The 24-hour window restarts only when a ticket or ticket piece is awarded.
			GameDataManager.PlayerInfo.last_friend_tap_time = (int)unix;
		}

		// リクエストする
		if (FriendWatering.SharedInstance.CurrentFriendPlayerInfo != null)
		{
			// The server is told of the tap only when a friend is known, but the rewards below are
			// added locally either way.
			var req = TalroraNetCommand.REQ_FRIEND_TAP_BONUS.ToRequest() as ReqFriendTapBonus;
			req.target_player_id = FriendWatering.SharedInstance.CurrentFriendPlayerInfo.player_id;
			req.item_template_id = (uint) bonus.bonus_id;
			req.Connect();
		}

		// 報酬
		if (bonus.get_money > 0)
		{
			GameDataManager.AddMoney(bonus.get_money);
		}
		if (bonus.get_exp > 0)
		{
			GameDataManager.AddTownExp((uint) bonus.get_exp);
		}
		if (bonus.get_ticket > 0)
		{
			GameDataManager.AddTicket(bonus.get_ticket);
		}
		if (bonus.get_ticket_piece > 0)
		{
			GameDataManager.AddTicketPiece(bonus.get_ticket_piece);
		}

		if (Map.sharedInstance != null)
		{
			Map.sharedInstance.GetCoinXpTicketAndPiece(transform.position, bonus.get_money, bonus.get_exp, bonus.get_ticket, bonus.get_ticket_piece);
		}
	}
}
