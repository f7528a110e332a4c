/*
 * Runs the Match 3 result screen. Start shows the rank letter, emblem, score and high-score
 * marker, begins loading the building atlas, and starts the Init coroutine. Init plays the
 * slide-in animation, reports leftover used items, and sends the end-of-game request once per
 * result, keeping the server reply in Match3.GameData.MinigameEnd. From that reply it builds one
 * reward row per positive reward, crediting local data only on the pass that sent the request. A
 * level-up reported through GameDataManager.LevelupDelegate sends a town level-up request and
 * opens the level-up scene. OnClickBack clears the stored result and pops the scene.
 */
using UnityEngine;
using System.Collections;
using Talrora;
using Talrora.Net;
using System.Collections.Generic;
using MeldavelMC.Unity;

/// <summary>
/// Match3の結果クラス
/// </summary>
public class Match3_Result : MonoBehaviour
{
    /// <summary>
    /// 建物アトラス
    /// </summary>
    public UIAtlas BuildingAtlas { get; private set; }

    /// <summary>
    /// ランク表示用ラベル
    /// </summary>
    public UISysFontLabel labelRank;

    /// <summary>
    /// スコア表示用ラベル
    /// </summary>
    public UISysFontLabel labelScore;

    /// <summary>
    /// 文章表示用ラベル
    /// </summary>
    public UISysFontLabel labelWords;

    /// <summary>
    /// 報酬説明用ラベル
    /// </summary>
    public UISysFontLabel labelNotice;

    /// <summary>
    /// グリッド
    /// </summary>
    public UIGrid grid;

    /// <summary>
    /// ラベル：ハイスコアの時に表示
    /// </summary>
    public GameObject goLabelHighScore;

    /// <summary>
    /// エンブレム
    /// </summary>
    public UISprite spriteEmblem;

    /// <summary>
    /// 報酬リスト用Prefab
    /// </summary>
    public GameObject listRewardPrefab;

    /// <summary>
    /// サウンドエフェクト：レベルアップ
    /// </summary>
    public AudioClip seLvup;

    /// <summary>
    /// ランキング情報
    /// </summary>
    Talrora.Net.tm_minigame_rank_info_list rankInfo;

    /// <summary>
    /// ミニゲーム情報
    /// </summary>
    Talrora.Net.tm_minigame_info_list minigameInfo;

    /// <summary>
    /// レベルアップフラグ
    /// </summary>
    bool bLvup;

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake()
    {
        // BuildingAtlas stays null until the asset bundle callback in Start sets it, and thumbnail
        // rows poll it. OnLevelUp is added here and removed in OnDestroy, so level-ups raised
        // while this screen exists set bLvup.
        BuildingAtlas = null;
        bLvup = false;
        GameDataManager.LevelupDelegate += OnLevelUp;
    }

    /// <summary>
    /// OnDestroy is called when the MonoBehaviour will be destroyed.
    /// </summary>
    void OnDestroy()
    {
        BuildingAtlas = null;
        GameDataManager.LevelupDelegate -= OnLevelUp;
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    void Start()
    {
        //入力停止
        UICamera.allowInput = false;

        // Input stays off from Start until Init turns it back on after the reward list is built.
        labelRank.Text = string.Empty;
        labelWords.Text = Localization.instance.Get("MATCH3_014"); //ゲーム終了！
        labelNotice.Text = string.Empty;
        // ランキング情報取得
        Talrora.Net.tm_minigame_rank_info_list minigameRankInfo = Match3.GameData.GetCurrentRankInfo();
        // rankInfo is null when no rank was reached. The rank label and emblem are then left
        // blank, and Init fetches minigameInfo later.
        rankInfo = minigameRankInfo;
        if (rankInfo != null)
        {
            // ミニゲーム情報取得
            Talrora.Net.tm_minigame_info tmMinigameInfo = TalroraApp.SharedInstance.ItemTemplateManager.Get<Talrora.Net.tm_minigame_info>();
            if (tmMinigameInfo != null)
            {
                minigameInfo = tmMinigameInfo.Get(Match3.GameData.MinigameId);

                // ランクA〜を計算して表示
                char rank = (char)('A' + (minigameInfo.rank_max - rankInfo.rank));
                // Letters count down from the top rank: with rank_max 4, rank 4 gives 'A' and rank
                // 2 gives 'C'.
                labelRank.Text = rank.ToString();
                if (minigameInfo.rank_max == rankInfo.rank)
                {
                    // 最高ランクなら特別エンブレム
                    spriteEmblem.spriteName = "Emblem01";
                }
                else
                {
                    // 通常のエンブレム
                    spriteEmblem.spriteName = "Emblem02";
                }
                spriteEmblem.MakePixelPerfect();
            }
        }

        // スコア
        labelScore.Text = Match3.GameData.Score.ToString();

        // ハイスコア
        Talrora.Net.minigame_info ginfo = GameDataManager.GetMinigameInfo(Match3.GameData.MinigameId);
        // Shown when there is no stored record for this minigame or the stored high_score is below
        // this score; an equal score does not count.
        goLabelHighScore.SetActive(ginfo == null || ginfo.high_score < Match3.GameData.Score);

        // アトラス取得
        TalroraApp.SharedInstance.MapAssetManager.Load("Thm_Building_Atlas" + Talrora.ClientDefine.AssetBundleExtension, delegate(Object bundle, bool IsError)
        {
            // On a failed load, BuildingAtlas stays null.
            if (IsError || bundle == null)
            {
                return;
            }
            GameObject go = Instantiate(bundle) as GameObject;
            BuildingAtlas = go.GetComponent<UIAtlas>();
        });

        // メインの処理はコルーチンで
        StartCoroutine(Init());
    }

    /// <summary>
    /// メインの処理
    /// </summary>
    /// <returns>コルーチン用戻り値</returns>
    IEnumerator Init()
    {
        // ゲーム終了時にリスト要素が重なって見えにくくなるので、ゲーム終了演出としてリスト要素をスライドインさせる。
        if (animation != null)
        {
            // If the end was already processed (returning to this screen), every animation state
            // jumps to its end time. Otherwise the states run at speed -1 from time 0 and the
            // coroutine waits for playback to stop. Speed and time are then reset, so the
            // celebration Play below runs forward.
            if (Match3.GameData.IsMinigameEndFinished)
            {
                // 演出終了してたら最終状態で再生
                foreach (AnimationState state in animation)
                {
                    state.time = state.length;
                }
                animation.Play();
            }
            else
            {
                // 反対方向に最終状態に移動させる
                foreach (AnimationState state in animation)
                {
                    state.speed = -1;
                    state.time = 0;
                }
                animation.Play();
                while (animation.isPlaying)
                {
                    yield return null;
                }

                // 演出終了
                foreach (AnimationState state in animation)
                {
                    state.speed = 1;
                    state.time = 0;
                }
            }
        }

        //イン
        Fade.SharedInstance.In(0.5f);

        bool bReqMinigameEnd = false;

        // The loading indicator created here is destroyed on each error exit below and after the
        // list is built.
        Talrora.SystematicLoading.Create();

        // 残っているアイテムを返す通信を送る
        ReqUseItem(Match3.Define.HelpItemId_RandomVanish);
        // Leftover used counts for the three non-Hint items are reported before the end request,
        // and ReqUseItem skips any that are zero.
        ReqUseItem(Match3.Define.HelpItemId_Shuffle);
        ReqUseItem(Match3.Define.HelpItemId_TimeAdd);

        // Runs once per game result. IsMinigameEndFinished is set at the end of this block and
        // cleared only in OnClickBack, so coming back to the screen reuses the stored MinigameEnd
        // without a second request. An error exit leaves the flag unset.
        if (!Match3.GameData.IsMinigameEndFinished)
        {
            uint addGrowCount = 0;
            // Top rank only: for example, 3 vanished special drops with add_grow_count 5 gives 15.
            // Below the top rank, or with no rank, it stays 0.
            if (rankInfo != null && rankInfo.rank == minigameInfo.rank_max)
            {
                // 最高ランクならおたねを加算
                addGrowCount = (uint)(Match3.GameData.VanishedSpDropNum * Match3.GameData.MinigameInfo.add_grow_count);
            }

            ReqMinigameEnd reqMinigameEnd = TalroraNetCommand.REQ_MINIGAME_END.ToRequest() as ReqMinigameEnd;
            reqMinigameEnd.minigame_id = Match3.GameData.MinigameId;
            // A game that reached no rank reports rank 0.
            reqMinigameEnd.rank = rankInfo != null ? rankInfo.rank : 0;
            reqMinigameEnd.score = Match3.GameData.Score;
            reqMinigameEnd.add_grow_count = addGrowCount;
            reqMinigameEnd.IsRetry = true;

            //何らかの問題で終了処理がエラーになるとまずいので。
            reqMinigameEnd.OverwriteErrorString[ServerResultCode.NoDataInTable] = Localization.instance.Get("CONNECTION_ERROR_021");

            reqMinigameEnd.Connect(null, 1000);

            // Polls every frame until the request finishes. On error, the coroutine ends without
            // updating any data or the finished flag.
            while (reqMinigameEnd.IsConnecting)
            {
                yield return null;
            }

            //何らかのエラーが発生したら更新せずに終了
            if (reqMinigameEnd.IsError)
            {
                Talrora.SystematicLoading.Destroy();
                yield break;
            }

            //通信結果を取る。
            if (reqMinigameEnd.Response != null && reqMinigameEnd.Response.Result.ContainsKey(ServerClassCode.roc_minigame_end))
            {
                // The reply is kept in Match3.GameData so a later visit can rebuild the list
                // without asking again.
                Match3.GameData.MinigameEnd = reqMinigameEnd.Response.Result[ServerClassCode.roc_minigame_end] as Talrora.Net.roc_minigame_end;
            }

            // プランターリストを取得
            if (Match3.GameData.MinigameEnd != null && Match3.GameData.MinigameEnd.grow_count > 0)
            {
                // The planter list is fetched only when the server granted grow_count. Local
                // planter data and map objects are then rebuilt from it.
                ReqGetPlanterList reqPlanter = TalroraNetCommand.REQ_GET_PLANTER_LIST.ToRequest() as ReqGetPlanterList;
                reqPlanter.master_flag = 1;
                reqPlanter.Connect(null, 1000);

                while (reqPlanter.IsConnecting)
                {
                    yield return null;
                }

                //何らかのエラーが発生したら更新せずに終了
                if (reqPlanter.IsError)
                {
                    Talrora.SystematicLoading.Destroy();
                    yield break;
                }

                // 更新情報反映とオブジェクト再生成
                GameDataManager.UpdatePlanterList();
                MapObjectPutList.LoadPlanterList();
            }

            // bReqMinigameEnd marks that this pass sent the end request, and the reward crediting
            // below depends on it.
            bReqMinigameEnd = true;
            Match3.GameData.IsMinigameEndFinished = true;
        }

        if (Match3.GameData.MinigameEnd != null)
        {
            // minigameInfo is still null here if Start found no rank info or no tm_minigame_info
            // template.
            if (minigameInfo == null)
            {
                // ランク未到達時はミニゲーム情報をここで取得
                minigameInfo = Match3.GameData.GetMinigameInfo();
            }
            // When rest_count equals good_play_count, MATCH3_062 is shown; otherwise MATCH3_061 is
            // formatted with rest_count and the text from GetRankAItemMessage.
            if (Match3.GameData.MinigameEnd.rest_count == minigameInfo.good_play_count)
            {
                labelNotice.Text = Localization.instance.Get("MATCH3_062");
            }
            else
            {
                labelNotice.Text = string.Format(Localization.instance.Get("MATCH3_061"), Match3.GameData.MinigameEnd.rest_count, Match3.GameData.GetRankAItemMessage(minigameInfo));
            }

            // 各報酬リスト要素を加算
            if (Match3.GameData.MinigameEnd.grow_count > 0)
            {
                // おたね！
                if (bReqMinigameEnd)
                {
                    // Each positive reward always adds a row, but changes local player data only
                    // when bReqMinigameEnd is set, so rows shown again on a later visit are not
                    // credited twice.
                    GameDataManager.GrowCount += Match3.GameData.MinigameEnd.grow_count;
                }
                AddList(Match3_Result_ListItem.Type.Grow, Match3.GameData.MinigameEnd);
            }
            if (Match3.GameData.MinigameEnd.get_ticket > 0)
            {
                // 課金チケット
                if (bReqMinigameEnd)
                {
                    GameDataManager.AddTicket((int)Match3.GameData.MinigameEnd.get_ticket);
                }
                AddList(Match3_Result_ListItem.Type.Ticket, Match3.GameData.MinigameEnd);
            }
            if (Match3.GameData.MinigameEnd.get_money > 0)
            {
                // コイン
                if (bReqMinigameEnd)
                {
                    GameDataManager.AddMoney((int)Match3.GameData.MinigameEnd.get_money);
                }
                AddList(Match3_Result_ListItem.Type.Money, Match3.GameData.MinigameEnd);
            }
            if (Match3.GameData.MinigameEnd.get_exp > 0)
            {
                // 経験値
                if (bReqMinigameEnd)
                {
                    GameDataManager.AddTownExp(Match3.GameData.MinigameEnd.get_exp);
                }
                AddList(Match3_Result_ListItem.Type.Exp, Match3.GameData.MinigameEnd);
            }
            if (Match3.GameData.MinigameEnd.get_ticket_piece > 0)
            {
                // 建物チケット
                if (bReqMinigameEnd)
                {
                    GameDataManager.AddTicketPiece((int)Match3.GameData.MinigameEnd.get_ticket_piece);
                }
                AddList(Match3_Result_ListItem.Type.TicketPiece, Match3.GameData.MinigameEnd);
            }

            if (Match3.GameData.MinigameEnd.get_item > 0 && Match3.GameData.MinigameEnd.get_item_count > 0)
            {
                // 各効果のアイテム

                if (bReqMinigameEnd)
                {
                    // Only the three non-Hint help items are added to local counts; Hint and any
                    // other id clear IsFinishedReqPresentList instead.
                    if (Match3.GameData.MinigameEnd.get_item == Match3.Define.HelpItemId_RandomVanish)
                    {
                        Match3.GameData.RandomVanishNum += Match3.GameData.MinigameEnd.get_item_count;
                    }
                    else if (Match3.GameData.MinigameEnd.get_item == Match3.Define.HelpItemId_Shuffle)
                    {
                        Match3.GameData.ShuffleNum += Match3.GameData.MinigameEnd.get_item_count;
                    }
                    else if (Match3.GameData.MinigameEnd.get_item == Match3.Define.HelpItemId_TimeAdd)
                    {
                        Match3.GameData.TimeAddNum += Match3.GameData.MinigameEnd.get_item_count;
                    }
                    else
                    {
                        // アイテムは通信に定義されていない為、プレゼントでやりとりする
                        Match3.GameData.IsFinishedReqPresentList = false;
                    }
                }
                AddList(Match3_Result_ListItem.Type.Item, Match3.GameData.MinigameEnd);
            }
        }

        // 整列
        grid.repositionNow = true;
        // The grid was flagged for repositioning just above, so the new rows get laid out, and the
        // loading indicator is removed.
        Talrora.SystematicLoading.Destroy();


        // おめでとうランプ点灯
        if (bReqMinigameEnd)
        {
            // The celebration animation and level-up sound play only on the pass that sent the end
            // request.
            if (animation != null)
            {
                animation.Play();
            }

            // 効果音を再生し、再生終了後にBGMを戻す
            if (seLvup != null)
            {
                // WaitLvupSe restores the main BGM once the returned AudioSource stops, and plays
                // it at once if PlaySound returned null.
                StartCoroutine(WaitLvupSe(NGUITools.PlaySound(seLvup)));
            }
        }

        // 入力再開
        UICamera.allowInput = true;

        // レベルアップ判定
        if (bLvup)
        {
            // Waits for the celebration animation to finish, starts the level-up request, then
            // pushes the level-up scene one second later without waiting for that request's reply.
            while (animation != null && animation.isPlaying)
            {
                yield return null;
            }
            ReqLvupTown reqLvup = TalroraNetCommand.REQ_LVUP_TOWN.ToRequest() as ReqLvupTown;
            // 取得している時間は秒単位
            reqLvup.time = (uint)MCSystem.GetUnixTimeServerTime();
            reqLvup.Connect(null, 1000);
            yield return new WaitForSeconds(1f);
            TalroraApp.SharedInstance.SceneManager.PushScene("Scene_Levelup", null);
        }
    }

    /// <summary>
    /// レベルアップサウンドエフェクトが再生終了するまで待機
    /// </summary>
    /// <param name="audioSource">バックグラウンド再生に使用されたAudioSource</param>
    /// <returns>コルーチン用戻り値</returns>
    IEnumerator WaitLvupSe(AudioSource audioSource)
    {
        if (audioSource != null)
        {
            while (audioSource.isPlaying)
            {
                yield return null;
            }
        }

        // ミニゲームBGM停止予防
        if (SoundPlayer.SharedInstance != null)
        {
            SoundPlayer.SharedInstance.PlayBGM(SoundPlayer.BGM.Main);
        }
    }

    /// <summary>
    /// 報酬リストに要素を加算
    /// </summary>
    /// <param name="type">種類</param>
    /// <param name="ro">ミニゲーム終了情報</param>
    private void AddList(Match3_Result_ListItem.Type type, Talrora.Net.roc_minigame_end ro)
    {
        // Rows are parented under the grid at local zero, and the grid's reposition lays them out.
        // Init on the row runs now, before its Start reads the stored type and reply.
        GameObject obj = Instantiate(listRewardPrefab) as GameObject;
        obj.transform.parent = grid.transform;
        obj.transform.localPosition = Vector3.zero;
        Match3_Result_ListItem item = obj.GetComponent<Match3_Result_ListItem>();
        if (item == null)
        {
            return;
        }
        item.Init(type, ro, this);
    }

	/// <summary>
    /// 使用したアイテムの通信処理
    /// </summary>
	/// <param name="item_template_id">アイテムID</param>
	private void ReqUseItem(uint item_template_id)
	{
        // Hint matches no branch, so it reports 0 and nothing is sent.
        int num = 0;

        if (item_template_id == Match3.Define.HelpItemId_RandomVanish)
        {
            num = Match3.GameData.UseRandomVanishNum;
        }
        else if (item_template_id == Match3.Define.HelpItemId_Shuffle)
        {
            num = Match3.GameData.UseShuffleNum;
        }
        else if (item_template_id == Match3.Define.HelpItemId_TimeAdd)
        {
            num = Match3.GameData.UseTimeAddNum;
        }

        // Zero means nothing was used since the last report; Req in Match3_MarketItem also zeroes
        // these counts after sending them.
        if (num <= 0)
        {
            return;
        }

        //使った数は、０に
        if (item_template_id == Match3.Define.HelpItemId_RandomVanish)
        {
            // Zeroed before sending, so a second call for the same item sends nothing.
            Match3.GameData.UseRandomVanishNum = 0;
        }
        else if (item_template_id == Match3.Define.HelpItemId_Shuffle)
        {
            Match3.GameData.UseShuffleNum = 0;
        }
        else if (item_template_id == Match3.Define.HelpItemId_TimeAdd)
        {
            Match3.GameData.UseTimeAddNum = 0;
        }

        Talrora.Net.ReqUseMinigameItem req = TalroraNetCommand.REQ_USE_MINIGAME_ITEM.ToRequest() as ReqUseMinigameItem;

        req.item_template_id = item_template_id;

        req.use_count = (uint)num;

        //何らかの問題で終了処理がエラーになるとまずいので。
        req.OverwriteErrorString[ServerResultCode.NoDataInTable] = Localization.instance.Get("CONNECTION_ERROR_021");

        req.Connect(null, 1000);
	}

    /// <summary>
    /// OKボタンを押した時の処理
    /// </summary>
    private void OnClickBack()
    {
        // While bLvup is set, the button does nothing.
        if (bLvup)
        {
            // レベルアップの報告がまだなら、報告完了まで移行を防ぐ
            return;
        }

        // Clearing the stored reply and the finished flag lets the next game send its own end
        // request.
        Match3.GameData.MinigameEnd = null;
        Match3.GameData.IsMinigameEndFinished = false;

        //入力禁止
        UICamera.allowInput = false;
        Fade.SharedInstance.Out(0.5f, delegate()
        {
            TalroraApp.SharedInstance.SceneManager.PopScene(null);
        });
    }

    /// <summary>
    /// Added to GameDataManager.LevelupDelegate in Awake; its flag delays the back button and
    /// starts the level-up step in Init.
    /// </summary>
    void OnLevelUp()
    {
        bLvup = true;
    }
};
