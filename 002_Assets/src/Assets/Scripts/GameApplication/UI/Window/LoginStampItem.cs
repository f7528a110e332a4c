//
//  駅スタンプラリー
//

using UnityEngine;
using System.Collections;

/// <summary>
/// 駅スタンプラリーのアイテム
/// </summary>
public class LoginStampItem : MonoBehaviour
{
	#region Public-variables
	
	public UISysFontLabel labelDays;
	public UISprite spriteBg;
	public UISprite spriteThumbnail;
	public GameObject goStamp;
	public Color daysColorA;
	public Color daysColorB;
	public Color daysColorC;
	
	/// <summary>
	/// ログインボーナス
	/// </summary>
	public Talrora.Net.tm_login_bonus_item_info_list Item { get; private set; }
	
	/// <summary>
	/// Days is the 1-based day given by AddList; LoginProc matches it against the server's count.
	/// </summary>
	public int Days { get; private set; }
	
	/// <summary>
	/// LoginProc sets IsStartOpen right after AddList, so Start sees it and plays Open.
	/// </summary>
	public bool IsStartOpen { get; set; }
	
	#endregion

	#region Private-variables
	
	/// <summary>
	/// LoginStamp クラスのインスタンス
	/// </summary>
	private LoginStamp loginStamp;
	
	/// <summary>
	/// MonoBehavioursのDestroy中かどうかの判定
	/// </summary>
	private bool bDestroy = false;
	
	#endregion

	#region Function

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_item"></param>
	/// <param name="_days"></param>
	/// <param name="parent"></param>
	public void Init(Talrora.Net.tm_login_bonus_item_info_list _item, int _days, LoginStamp parent)
	{
		Item = _item;
		Days = _days;
		loginStamp = parent;
	}
	
	#endregion

	#region Unity-callback
	
	void Start()
	{
		bDestroy = false;

		// 文字を描画
		labelDays.Text = Days.ToString();

		// UIのアニメに含まれているのでここで調整
		spriteThumbnail.enabled = false;
		
		// 獲得しているかどうかの表示
		Talrora.Net.roc_login_bonus_info info = Talrora.GameDataManager.LoginBonusInfo;
		// Without server info, the cell keeps its prefab background and gets no thumbnail, stamp
		// update or open animation.
		if (info == null) { return; }
		// In login mode today's day is left unstamped so that StampAnimation can press it. For
		// example, count 5 stamps days 1–4 in login mode and days 1–5 in normal mode.
		goStamp.SetActive((info.count - ((loginStamp.sceneOption == LoginStamp.SceneOption.DisplayLogin) ? 1 : 0)) >= Days);
		
		// Days after max_count use the post-completion style. Within max_count, rare rewards get
		// their own style and the rest use the normal one.
		if (Days > loginStamp.BonusInfo.max_count)
		{
			// コンプリート後
			spriteBg.spriteName = "LoginStamp_06c";
			labelDays.color = daysColorC;
		}
		else if (Item != null && Item.rarity >= (int)Talrora.ClientDefine.RarityType.Rare)
		{
			// レアアイテム
			spriteBg.spriteName = "LoginStamp_06b";
			labelDays.color = daysColorB;
		}
		else
		{
			// コンプリートまで
			spriteBg.spriteName = "LoginStamp_06a";
			labelDays.color = daysColorA;
		}
		
		// 報酬アイテムの表示
		if (Item != null)
		{
			// Only the first non-zero reward type picks the icon, in the order ticket, coin, exp,
			// ticket piece, then item.
			if (Item.get_ticket > 0)
			{
				// チケット
				spriteThumbnail.enabled = true;
				spriteThumbnail.spriteName = "icon001_Big";
			}
			else if (Item.get_money > 0)
			{
				// コイン
				spriteThumbnail.enabled = true;
				spriteThumbnail.spriteName = "icon000_Big";
			}
			else if (Item.get_exp > 0)
			{
				// 経験値
				spriteThumbnail.enabled = true;
				spriteThumbnail.spriteName = "icon002_Big";
			}
			else if (Item.get_ticket_piece > 0)
			{
				// 回復券
				spriteThumbnail.enabled = true;
				spriteThumbnail.spriteName = "icon005_Big";
			}
			else if (Item.get_item_template_id > 0 && Item.get_item_count > 0)
			{
				// アイテムアイコン
				StartCoroutine(SetItemThumbnail((uint)Item.get_item_template_id));
			}
		}
		
		if (IsStartOpen)
		{
			Open();
		}
	}
	
	void OnDestroy()
	{
		bDestroy = true;
	}
	
	#endregion
	
	#region Coroutine

	/// <summary>
	/// アイテムサムネイルの表示
	/// </summary>
	/// <param name="item_template_id"></param>
	/// <returns></returns>
	IEnumerator SetItemThumbnail(uint item_template_id)
	{
		// スプライトアトラスがまだ読み込み中ならばとりあえず待機
		while (loginStamp.ItemThumbnailAtlas == null)
		{
			yield return null;
		}
		
		// bDestroy, set in OnDestroy, stops the thumbnail from being applied after the wait ends.
		if (bDestroy) { yield break; }
		
		// このオブジェクトのOriginalScaleでSpriteが写像される
		Vector3 baseScale = spriteThumbnail.transform.localScale;
		
		spriteThumbnail.enabled = true;
		spriteThumbnail.atlas = loginStamp.ItemThumbnailAtlas;
		// The sprite name is the template id as 8 hex digits plus "_th".
		spriteThumbnail.spriteName = item_template_id.ToString("X8") + "_th";
		spriteThumbnail.MakePixelPerfect();
		GameObjectUtil.FixThumbnailAtlasScale(spriteThumbnail.transform);
		GameObjectUtil.FixScale(baseScale, spriteThumbnail.transform);
	}

	/// <summary>
	/// ログインボーナススタンプアニメ
	/// </summary>
	public IEnumerator StampAnimation()
	{
		// アニメ
		animation.enabled = true;
		// The animation is stopped, and a frame passes before it plays. The stamp is shown after
		// one more frame, and the loop then waits until playback ends or the component is
		// disabled.
		animation.Stop();
		yield return null;
		animation.Play("ListItem");
		yield return null;
		
		// スタンプ印を表示
		goStamp.SetActive(true);
		
		// アニメ終了を待つ
		while (animation.enabled && animation.isPlaying)
		{
			yield return null;
		}
	}
	
	#endregion

	#region function

	/// <summary>
	/// 解放演出
	/// </summary>
	public void Open()
	{
		animation.enabled = true;
		// SetActive(true) also re-evaluates the stamp as count >= Days, without the login-mode
		// offset that Start uses.
		SetActive(true);
		animation.Stop();
		animation.Play("ListItem_Bonus");
	}
	
	/// <summary>
	/// 表示非表示の制御
	/// </summary>
	/// <param name="flag"></param>
	public void SetActive(bool flag)
	{
		gameObject.SetActive(flag);
		if (flag)
		{
			// スタンプ印の表示切替
			Talrora.Net.roc_login_bonus_info info = Talrora.GameDataManager.LoginBonusInfo;
			if (info == null) { return; }
			goStamp.SetActive(info.count >= Days);
		}
	}

	#endregion
	
	#region UI-EventCallback
	
	/// <summary>
	/// アイテム押下
	/// </summary>
	private void OnClickItem()
	{
		if (Item == null) { return; }
		// The click is ignored when no reward row exists for this day.
		loginStamp.DisplayItemPopup(Item);
	}
	
	#endregion
}
