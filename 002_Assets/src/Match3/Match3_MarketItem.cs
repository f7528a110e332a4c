/*
 * Shows one entry in the Match 3 help-item shop and handles buying it. Init stores the server shop
 * record. Start uses the record's item_template_id to choose the icon, the owned count and the
 * cap, subscribes to the matching count-change event on Match3.GameData.SharedInstance, and shows
 * either a ticket price or a money price. OnClick checks the cap and the player's balance, then
 * opens a Yes/No popup. On Yes, Req sends the purchase and at once updates local counts, balances
 * and the sold-out marker. OnDestroy repeats Start's id tests so it removes the same handler that
 * Start added.
 */
using UnityEngine;
using Talrora;
using Talrora.Net;

/// <summary>
/// Match 3のマーケットアイテムクラス
/// </summary>
public class Match3_MarketItem : MonoBehaviour
{
	/// <summary>
	/// 情報
	/// </summary>
	private Talrora.Net.tm_minigame_shop_list_list info;

    /// <summary>
    /// アイコンスプライト
    /// </summary>
    public UISprite spriteIcon;

    /// <summary>
    /// チケットスプライト
    /// </summary>
    public UISprite spriteTicket;

    /// <summary>
    /// ラベル名
    /// </summary>
    public UISysFontLabel labelItemName;

    /// <summary>
    /// ラベル：効果内容
    /// </summary>
    public UISysFontLabel labelItemEffect;

    /// <summary>
    /// ラベル：セット個数
    /// </summary>
    public UISysFontLabel labelQuantityOfSet;

    /// <summary>
    /// ラベル：個数
    /// </summary>
    public UISysFontLabel labelQuantityOfHave;

    /// <summary>
    /// ラベル：価格
    /// </summary>
    public UISysFontLabel labelItemPrice;

    /// <summary>
    /// 売り切れ
    /// </summary>
    public GameObject goSoldOut;

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name='_info'>
    /// 情報
    /// </param>
    public void Init(Talrora.Net.tm_minigame_shop_list_list _info)
    {
        info = _info;
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    void Start()
    {
        // maxNum stays 999 for every item except Hint, which uses Match3.Define.MaxHintNum. An id
        // that matches none of the four branches keeps num at 0, shows 0/999 and subscribes to no
        // event.
        int maxNum = 999;
        int num = 0;
        // Each branch subscribes to a different Match3.GameData event, and OnDestroy needs the
        // same id to remove the same handler.
        if (info.item_template_id == (int)Match3.Define.HelpItemId_Hint)
        {
            spriteIcon.spriteName = "Button_Hint_01";
            maxNum = Match3.Define.MaxHintNum;
            num = Match3.GameData.HintNum;

            //Hintは1個ずつ
            labelQuantityOfSet.Text = "×" + 1;

            //Hintの個数が変更されたイベント
            Match3.GameData.SharedInstance.OnChangeHintEvent += ChangeHintNum;
        }
        else if (info.item_template_id == (int)Match3.Define.HelpItemId_RandomVanish)
        {
            spriteIcon.spriteName = "09_Vanish";
            num = Match3.GameData.RandomVanishNum;

            //それ以外のアイテムは購入個数
            labelQuantityOfSet.Text = "×" + info.count;

            //アイテムの個数が変更されたイベント
            Match3.GameData.SharedInstance.OnChangeRandomVanishEvent += ChangeHelpItemOther;
        }
        else if (info.item_template_id == (int)Match3.Define.HelpItemId_Shuffle)
        {
            spriteIcon.spriteName = "08_Shuffle";
            num = Match3.GameData.ShuffleNum;

            //それ以外のアイテムは購入個数
            labelQuantityOfSet.Text = "×" + info.count;

            //アイテムの個数が変更されたイベント
            Match3.GameData.SharedInstance.OnChangeShuffleEvent += ChangeHelpItemOther;
        }
        else if (info.item_template_id == (int)Match3.Define.HelpItemId_TimeAdd)
        {
            spriteIcon.spriteName = "07_Timer";
            num = Match3.GameData.TimeAddNum;

            //それ以外のアイテムは購入個数
            labelQuantityOfSet.Text = "×" + info.count;

            //アイテムの個数が変更されたイベント
            Match3.GameData.SharedInstance.OnChangeTimeAddEvent += ChangeHelpItemOther;
        }

        // Owned count over cap: for example, 12 Shuffle owned shows "12/999".
        labelQuantityOfHave.Text = num + "/" + maxNum;

        // Localization keys are built from the id as 8 uppercase hex digits, so id 255 gives
        // ITEM_NAME_000000FF; OnClick and the result screens build keys the same way.
        labelItemName.Text = Localization.instance.Get("ITEM_NAME_" + info.item_template_id.ToString("X8"));
        labelItemEffect.Text = Localization.instance.Get("ITEM_TEXT_" + info.item_template_id.ToString("X8"));
        // A positive payment marks a ticket-priced entry, otherwise the money price is shown. The
        // same test chooses the balance check in OnClick and the request type in Req.
        if (info.payment > 0)
        {
            spriteTicket.spriteName = "icon001";
            labelItemPrice.Text = info.payment.ToString();
        }
        else
        {
            spriteTicket.spriteName = "icon000";
            labelItemPrice.Text = info.price.ToString();
        }

        //アイテム売り切れ判定
        goSoldOut.SetActive(num >= maxNum);
    }

    /// <summary>
    /// 破棄時の処理
    /// </summary>
    void OnDestroy()
    {
        if (info.item_template_id == (int)Match3.Define.HelpItemId_Hint)
        {
            //Hintの個数が変更されたイベント
            Match3.GameData.SharedInstance.OnChangeHintEvent -= ChangeHintNum;
        }
        else if (info.item_template_id == (int)Match3.Define.HelpItemId_RandomVanish)
        {
            //アイテムの個数が変更されたイベント
            Match3.GameData.SharedInstance.OnChangeRandomVanishEvent -= ChangeHelpItemOther;
        }
        else if (info.item_template_id == (int)Match3.Define.HelpItemId_Shuffle)
        {
            //アイテムの個数が変更されたイベント
            Match3.GameData.SharedInstance.OnChangeShuffleEvent -= ChangeHelpItemOther;
        }
        else if (info.item_template_id == (int)Match3.Define.HelpItemId_TimeAdd)
        {
            //アイテムの個数が変更されたイベント
            Match3.GameData.SharedInstance.OnChangeTimeAddEvent -= ChangeHelpItemOther;
        }
    }

    /// <summary>
    /// 更新の後で更新される処理
    /// </summary>
    void LateUpdate()
    {
        // Scale shrinks linearly with horizontal distance from world x 0: x 0 gives 1, x 640 gives
        // 0.5, and Clamp01 makes any |x| of 1280 or more give 0, while z stays 1.
        float scale = Mathf.Clamp01((1280f - Mathf.Abs(transform.position.x)) / 1280f);
        transform.localScale = new Vector3(scale, scale, 1f);

    }

    /// <summary>
    /// クリック処理
    /// </summary>
    private void OnClick()
    {
        //入力停止
        UICamera.allowInput = false;

        // addNum defaults to the record's set count and Hint overrides it to 1. An id outside the
        // four branches leaves maxNum at 0, so any positive count fails the cap test below.
        int num = 0;
        int maxNum = 0;
        int addNum = info.count;

        if (info.item_template_id == (int)Match3.Define.HelpItemId_Hint)
        {
            num = Match3.GameData.HintNum;
            maxNum = Match3.Define.MaxHintNum;
            //Hintは1個ずつ
            addNum = 1;
        }
        else if (info.item_template_id == (int)Match3.Define.HelpItemId_RandomVanish)
        {
            num = Match3.GameData.RandomVanishNum;
            maxNum = 999;
        }
        else if (info.item_template_id == (int)Match3.Define.HelpItemId_Shuffle)
        {
            num = Match3.GameData.ShuffleNum;
            maxNum = 999;
        }
        else if (info.item_template_id == (int)Match3.Define.HelpItemId_TimeAdd)
        {
            num = Match3.GameData.TimeAddNum;
            maxNum = 999;
        }

        //購入アイテムの数が上限値を超えてしまうなら購入できない。
        if (num + addNum > maxNum)
        {
            // Over the cap, for example 995 Shuffle plus a set of 5 makes 1000 > 999, so the click
            // ends here; 994 plus 5 reaches exactly 999 and is allowed.
            return;
        }

        string message = string.Empty;

        if (info.payment > 0)
        {
            //課金チケットの所持確認
            if ((long)GameDataManager.PlayerInfo.total_ticket < info.payment)
            {
                // Not enough tickets: an OK popup is shown, and only its callback turns input back
                // on.
                PopUpWindowFactory.CreateOkLocalize("CONNECTION_ERROR_00C", delegate()
                {
                    //入力再開
                    UICamera.allowInput = true;
                });
                return;
            }

            //チケット型ならメッセージ表示
            message = string.Format(Localization.instance.Get("MATCH3_020"), Localization.instance.Get("ITEM_NAME_" + info.item_template_id.ToString("X8")), addNum, info.payment);
        }
        else
        {
            //マネーの所持確認
            if ((long)GameDataManager.PlayerInfo.money < info.price)
            {
                // Not enough money: same handling as the ticket case, with its own error key.
                PopUpWindowFactory.CreateOkLocalize("CONNECTION_ERROR_00B", delegate()
                {
                    //入力再開
                    UICamera.allowInput = true;
                });
                return;
            }

            //リボン型ならメッセージ表示
            message = string.Format(Localization.instance.Get("MATCH3_019"), Localization.instance.Get("ITEM_NAME_" + info.item_template_id.ToString("X8")), addNum, info.price);
        }

        // Yes sends the purchase through Req, which turns input back on itself; No only turns
        // input back on. Analytics is skipped when GoogleAnalytics.instance is null or
        // TutorialCompletion.PlayFlag() is true.
        PopUpWindowFactory.CreateYesNo(message, delegate()
        {
            Req();

            if ((GoogleAnalytics.instance != null) && !TutorialCompletion.PlayFlag())
            {
                GoogleAnalytics.instance.LogMarket("Minigame", "purchase_item", info.item_template_id.ToString("X8"));
            }
        },
        delegate()
        {
            //入力再開
            UICamera.allowInput = true;
        });
    }


	/// <summary>
    /// 購入処理
    /// </summary>
    void Req()
	{
        // Only the three non-Hint items report a used count; Hint sends 0. The count goes out as
        // use_count and is reset to zero after the request, so Match3_Result.ReqUseItem, which
        // skips zero counts, does not report it again.
        int myNum = 0; //ゲーム内で使われたアイテムの数

        if (info.item_template_id == (int)Match3.Define.HelpItemId_RandomVanish)
        {
            myNum = Match3.GameData.UseRandomVanishNum;
        }
        else if (info.item_template_id == (int)Match3.Define.HelpItemId_Shuffle)
        {
            myNum = Match3.GameData.UseShuffleNum;
        }
        else if (info.item_template_id == (int)Match3.Define.HelpItemId_TimeAdd)
        {
            myNum = Match3.GameData.UseTimeAddNum;
        }

        Talrora.Net.ReqApiBase req = null;

        // Uses the same payment test as the price shown in Start. Both request types carry the id,
        // the used count, and add_count taken from info.count.
        if (info.payment > 0)
		{
            //課金チケットで買う時の通信
            Talrora.Net.ReqPaymentMinigameItem req2 = TalroraNetCommand.REQ_PAYMENT_MINIGAME_ITEM.ToRequest() as Talrora.Net.ReqPaymentMinigameItem;
            req2.item_template_id = (uint)info.item_template_id;
            req2.use_count = (uint)myNum;
            req2.add_count = (uint)info.count;
            req = req2;
        }
        else
        {
            Talrora.Net.ReqBuyMinigameItem req2 = TalroraNetCommand.REQ_BUY_MINIGAME_ITEM.ToRequest() as Talrora.Net.ReqBuyMinigameItem;
            req2.item_template_id = (uint)info.item_template_id;
            req2.use_count = (uint)myNum;
            req2.add_count = (uint)info.count;
            req = req2;
        }

        if (req != null)
        {
            //通信エラー回避用
            if (Application.loadedLevelName == "Scene_Match3_Main")
            {
                // Only in the Scene_Match3_Main scene, a NoDataInTable server result shows the
                // CONNECTION_ERROR_021 text instead of the request's default message.
                req.OverwriteErrorString[Talrora.Net.ServerResultCode.NoDataInTable] = Localization.instance.Get("CONNECTION_ERROR_021");
            }

            // Connect is not awaited: the counts, sold-out marker and balances below change
            // locally as soon as the request starts, whatever the server answers.
            req.Connect(null, 1000);

            int maxNum = 0;
            int num = 0;
            //現在の個数を更新
            if (info.item_template_id == (int)Match3.Define.HelpItemId_Hint)
            {
                // Hint goes up by one, matching the one-per-purchase rule in OnClick, while the
                // other items add the record's count.
                Match3.GameData.HintNum++;
                maxNum = Match3.Define.MaxHintNum;
                num = Match3.GameData.HintNum;
            }
            else if (info.item_template_id == (int)Match3.Define.HelpItemId_RandomVanish)
            {
                Match3.GameData.RandomVanishNum += info.count;
                num = Match3.GameData.RandomVanishNum;
                maxNum = 999;
            }
            else if (info.item_template_id == (int)Match3.Define.HelpItemId_Shuffle)
            {
                Match3.GameData.ShuffleNum += info.count;
                num = Match3.GameData.ShuffleNum;
                maxNum = 999;
            }
            else if (info.item_template_id == (int)Match3.Define.HelpItemId_TimeAdd)
            {
                Match3.GameData.TimeAddNum += info.count;
                num = Match3.GameData.TimeAddNum;
                maxNum = 999;
            }

            //アイテム売り切れ判定
            goSoldOut.SetActive(num >= maxNum);

            //仮に課金チケット・コインを使ったとして、更新する
            GameDataManager.AddTicket(-info.payment);
            // Both payment and price are subtracted from the local balances, one after the other.
            GameDataManager.AddMoney(-info.price);

            //使った数は、０に
            if (info.item_template_id == (int)Match3.Define.HelpItemId_RandomVanish)
            {
                Match3.GameData.UseRandomVanishNum = 0;
            }
            else if (info.item_template_id == (int)Match3.Define.HelpItemId_Shuffle)
            {
                Match3.GameData.UseShuffleNum = 0;
            }
            else if (info.item_template_id == (int)Match3.Define.HelpItemId_TimeAdd)
            {
                Match3.GameData.UseTimeAddNum = 0;
            }
        }

        //入力再開
        UICamera.allowInput = true;
	}

    /// <summary>
	/// Hintの個数を変更する
	/// </summary>
	private void ChangeHintNum(int num)
    {
        // Handler for OnChangeHintEvent. It refreshes only the owned label, so the sold-out marker
        // keeps whatever Start or Req last set.
        labelQuantityOfHave.Text = num + "/" + Match3.Define.MaxHintNum;
    }

    /// <summary>
    /// それ以外の個数を更新
    /// </summary>
    /// <param name="num"></param>
    private void ChangeHelpItemOther(int num)
    {
        // One shared handler for the three non-Hint count events, each added in Start only for the
        // matching id; the cap shown is always 999.
        labelQuantityOfHave.Text = num + "/" + 999;
    }
};
