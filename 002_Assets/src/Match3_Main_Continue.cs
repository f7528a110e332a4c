/*
 * Runs the match-3 continue prompt. Start finds the continue item in the shop template and shows
 * the harvest hint and the price text. OnClickContinue checks the player's balance and then asks
 * for confirmation. If the player confirms, ExecContinue sends a purchase request, lowers the
 * local balances, reports true to the callback from Init and destroys the prompt. OnClickEnd
 * reports false and also destroys the prompt, so Init must set the callback before either button
 * is pressed.
 */
using System;
using System.Collections;
using Talrora;
using Talrora.Net;
using Match3;
using UnityEngine;

public class Match3_Main_Continue : MonoBehaviour
{
  public UISysFontLabel labelScSho;
  public UISysFontLabel labelConfirm;

  Action<bool> finishedCallback = null;
  private tm_minigame_shop_list_list ticketItemInfo = null;

  void Awake()
  {
    // The collider spans the full screen size, so taps anywhere on the screen hit this prompt.
    var col = this.gameObject.AddComponent<BoxCollider>();
    col.size = new Vector3(MCCameraResizer2D.ScreenSize.x, MCCameraResizer2D.ScreenSize.y, 0.0f);
  }

  public void Init(Action<bool> _finishedCallback)
  {
    finishedCallback = _finishedCallback;
  }

  void Start()
  {
    var _list = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_minigame_shop_list>();
    if (_list == null)
      return;

    ticketItemInfo = _list.Get((int)GameData.MinigameId, (int)Define.ItemId_Continue);

    labelScSho.Text = this.SetHarvestText();

    // A positive payment means the item costs tickets; otherwise it is bought with money at price.
    if (ticketItemInfo.payment > 0)
    {
      this.labelConfirm.Text = string.Format(Localization.instance.Get("MATCH3_027"), ticketItemInfo.payment);
    }
    else
    {
      this.labelConfirm.Text = string.Format(Localization.instance.Get("MATCH3_032"), ticketItemInfo.price);
    }
  }

  void OnClickContinue()
  {
    if (ticketItemInfo == null)
      return;

    // Input stays blocked while popups are open. The low-balance and No branches turn it back on
    // through their popup callbacks.
    UICamera.allowInput = false;

    if (ticketItemInfo.payment > 0)
    {
      // For example, with 2 tickets and a payment of 3, the player gets the ticket-shortage popup
      // and no purchase is made.
      if (GameDataManager.PlayerInfo.total_ticket < ticketItemInfo.payment)
      {
        PopUpWindowFactory.CreateOkLocalize("CONNECTION_ERROR_00C", () => { UICamera.allowInput = true; }, false);
        return;
      }
    }
    else
    {
      if (GameDataManager.PlayerInfo.money < ticketItemInfo.price)
      {
        PopUpWindowFactory.CreateOkLocalize("CONNECTION_ERROR_00B", () => { UICamera.allowInput = true; }, false);
        return;
      }
    }

    string msg = string.Empty;
    if (ticketItemInfo.payment > 0)
    {
      msg = string.Format(Localization.instance.Get("MATCH3_027"), ticketItemInfo.payment);
    }
    else
    {
      msg = string.Format(Localization.instance.Get("MATCH3_032"), ticketItemInfo.price);
    }

    PopUpWindowFactory.CreateYesNo(msg
      , () =>
      {
        StartCoroutine(this.ExecContinue());
        // Google Analytics情報入力
        if (GoogleAnalytics.instance && !TutorialCompletion.PlayFlag())
        {
					// The score label and rank sprite are found by their scene paths, and the
					// event is logged only when both are found.
					UILabel label = GameObject.Find("Score/GameObject/Label").GetComponent<UILabel>();
          UISprite rank = GameObject.Find("Rank_Icon/Sprite (Rank_A)").GetComponent<UISprite>();
					if (label != null && rank != null)
					{
						GoogleAnalytics.instance.LogMiniGame("Minigame", "continue", rank.spriteName.ToString(), label.text);
					}
        }
      }, () => { UICamera.allowInput = true; }, false);
  }

  IEnumerator ExecContinue()
  {
    ReqApiBase req = null;
    if (ticketItemInfo.payment > 0)
    {
      var tmp = TalroraNetCommand.REQ_PAYMENT_MINIGAME_ITEM.ToRequest() as ReqPaymentMinigameItem;
      tmp.item_template_id = (uint)ticketItemInfo.item_template_id;
      // The request adds the item's count and uses none of it.
      tmp.use_count = 0;
      tmp.add_count = (uint)ticketItemInfo.count;
      req = tmp;
    }
    else
    {
      var tmp = TalroraNetCommand.REQ_BUY_MINIGAME_ITEM.ToRequest() as ReqBuyMinigameItem;
      tmp.item_template_id = (uint)ticketItemInfo.item_template_id;
      tmp.use_count = 0;
      tmp.add_count = (uint)ticketItemInfo.count;
      req = tmp;
    }

    if (req != null)
    {
      req.OverwriteErrorString[ServerResultCode.UnOwn] = Localization.instance.Get("CONNECTION_ERROR_021");
      req.Connect((Action<bool, TalroraNetResponse>)null, 1000);

      // ローカルデータを更新
      Talrora.GameDataManager.AddTicket(-ticketItemInfo.payment);
      Talrora.GameDataManager.AddMoney((int)-ticketItemInfo.price);
    }

    // The callback gets true before the prompt destroys itself.
    if (finishedCallback != null)
    {
      finishedCallback(true);
    }
    Destroy(this.gameObject);
    yield break;
  }

  void OnClickEnd()
  {
    if (finishedCallback != null)
    {
      finishedCallback(false);
    }

    // Google Analytics情報入力
    if (GoogleAnalytics.instance && !TutorialCompletion.PlayFlag())
    {
			UILabel label = GameObject.Find("Score/GameObject/Label").GetComponent<UILabel>();
      UISprite rank = GameObject.Find("Rank_Icon/Sprite (Rank_A)").GetComponent<UISprite>();
			if (label != null && rank != null)
			{
				GoogleAnalytics.instance.LogMiniGame("Minigame", "gameover", rank.spriteName.ToString(), label.text);
			}
    }
    Destroy(this.gameObject);
  }

  /// <summary>
  /// Builds the hint that shows how far the score is from the highest rank and how many grow items
  /// were earned, capped for that rank.
  /// </summary>
  private string SetHarvestText()
  {
    int scoreShortage = 0;
    int growItemGetNum = 0;
    growItemGetNum = GameData.GetGrowingNum();
    // When no grow items were earned, a fixed message is returned instead of the formatted hint.
    if (growItemGetNum <= 0)
    {
      return Localization.instance.Get("MATCH3_037");
    }

    var _minigameGrowCountInfo = GameData.GetMinigameInfo();
    if (_minigameGrowCountInfo == null)
      return string.Empty;

    tm_minigame_rank_info_list minigameRankInfo = null;
    var _manager = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_minigame_rank_info>();
    if (_manager == null)
      return string.Empty;

    var _rankInfoList = _manager.Get(GameData.MinigameId);

    // Uses the first rank entry whose rank equals rank_max.
    foreach (var e in _rankInfoList)
    {
      if (e.rank != _minigameGrowCountInfo.rank_max)
        continue;

      minigameRankInfo = e;
      break;
    }

    if (minigameRankInfo == null)
      return string.Empty;

    // With rank_score 5000 and a score of 4200, the shortage is 800; a score of 5200 gives 0.
    scoreShortage = minigameRankInfo.rank_score - (int)GameData.Score;
    if (scoreShortage < 0)
    {
      scoreShortage = 0;
    }
    // The cap is grow_count plus VanishedSpDropNum times add_grow_count. For example, 3 + 2×1 = 5,
    // so 7 earned items show as 5.
    if (growItemGetNum > minigameRankInfo.grow_count + (GameData.VanishedSpDropNum * GameData.MinigameInfo.add_grow_count))
    {
      growItemGetNum = minigameRankInfo.grow_count + (GameData.VanishedSpDropNum * GameData.MinigameInfo.add_grow_count);
    }
    return string.Format(Localization.instance.Get("MATCH3_023"), scoreShortage, growItemGetNum);
  }
}
