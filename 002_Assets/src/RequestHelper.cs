/*
 * Downloads a fixed list of game-data commands one request at a time, then initializes
 * GameDataManager. Callers start a run with RequestGameDataAll and poll IsBlocking. When
 * IsBlocking drops to false, FailedReq is null on success or holds the first request that failed.
 * ReqFinishCount compared with ReqMaxCount gives progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Talrora.Net;

public class RequestHelper : MonoBehaviour
{
    /// <summary>
    /// 事前にダウンロードしておくコマンドリスト
    /// ※GameDataManager内のコマンドと一致させる
    /// </summary>
    Talrora.Net.TalroraNetCommand[] commands = new Talrora.Net.TalroraNetCommand[]
    {
        TalroraNetCommand.REQ_GET_PLAYER_INFO,            // roc_player_info
        TalroraNetCommand.REQ_GET_TOWN_INFO,              // roc_town_info
        TalroraNetCommand.REQ_GET_DECORATION_LIST,        // roc_decoration_list
        TalroraNetCommand.REQ_GET_HOUSE_LIST,             // roc_house_list
        TalroraNetCommand.REQ_GET_OBJECT_LIST,            // roc_object_list
        TalroraNetCommand.REQ_GET_PUZZLE_LIST,            // roc_puzzle_list
        TalroraNetCommand.REQ_GET_SHOP_LIST,              // roc_shop_list
        TalroraNetCommand.REQ_GET_QUEST_LIST,             // roc_quest_list
        TalroraNetCommand.REQ_GET_TOTAL_INFO,             // roc_total_info
        TalroraNetCommand.REQ_GET_HARVEST_LIST,           // roc_picture_book_list
        TalroraNetCommand.REQ_GET_FRIEND_TAP_PLAYER_LIST, // roc_friend_tap_player_list
        TalroraNetCommand.REQ_GET_BACK_OBJECT_LIST,       // roc_back_object_list
        TalroraNetCommand.REQ_GET_GACHA_LIST,             // roc_gacha_list
        TalroraNetCommand.REQ_GET_GACHA_PLAY_LIST,        // roc_gacha_play_list
        TalroraNetCommand.REQ_GET_FRIEND_LIST,            // roc_friend_list
        TalroraNetCommand.REQ_GET_FRIEND_ACTION_LIST,     // roc_friend_action_list
        TalroraNetCommand.REQ_GET_PLANTER_LIST,           // roc_planter_list
        TalroraNetCommand.REQ_GET_MINIGAME_INFO,          // roc_minigame_list
        TalroraNetCommand.REQ_CHECK_LOGIN_BONUS,          // roc_login_bonus_info
    };


    /// <summary>
    /// ブロックするかどうか
    /// </summary>
    public bool IsBlocking { get; private set; }
    /// <summary>
    /// リクエスト失敗時のリクエストデータ
    /// </summary>
    public ReqApiBase FailedReq { get; private set; }

    /// <summary>
    /// リクエストの数
    /// </summary>
    public int ReqMaxCount { get; private set; }
    /// <summary>
    /// リクエスト終了したリクエストの数
    /// </summary>
    public int ReqFinishCount { get; private set; }

    void Start()
    {
        // ReqMaxCount is only set here, so it reads 0 until this component's Start has run.
        ReqMaxCount = commands.Length;
    }

    /// <summary>
    /// 全てのゲームデータを取得する
    /// </summary>
    public void RequestGameDataAll()
    {
        IsBlocking = true;
        // Cleared so a failure from an earlier run is not reported again.
        FailedReq = null;
        StartCoroutine(ReqAll());
    }

    IEnumerator ReqAll()
    {
        ReqFinishCount = 0;
        foreach (var cmd in commands)
        {
            // チュートリアルが進んでいなければこのコマンドは取得しない
            if (cmd == TalroraNetCommand.REQ_CHECK_LOGIN_BONUS &&
                Talrora.GameDataManager.LoginPlayer != null &&
                Talrora.GameDataManager.LoginPlayer.tutorial_count < 7)
            {
                // The login-bonus check is skipped while tutorial_count is below 7, but it is
                // still counted, so progress reaches the full 19. Example: with tutorial_count 3
                // the run ends with ReqFinishCount at 19 and no login-bonus request sent.
                ++ReqFinishCount;
                continue;
            }

            Talrora.Net.ReqApiBase req = cmd.ToRequest();
            yield return StartCoroutine(Req(req));
            if (req.IsError)
            {
                // Stops at the first error: later commands are not requested and
                // GameDataManager.Init is not called.
                FailedReq = req;
                IsBlocking = false;
                yield break;
            }

            ++ReqFinishCount;
        }

        // Runs only after every command has either succeeded or been skipped.
        Talrora.GameDataManager.Init();
        IsBlocking = false;
    }

    IEnumerator Req(Talrora.Net.ReqApiBase req)
    {
        // Connect gets no callback; this coroutine polls IsConnecting every frame instead, and
        // ReqAll reads IsError afterwards.
        req.Connect(null, 1000);
        while (req.IsConnecting)
        {
            yield return null;
        }

    }
}
