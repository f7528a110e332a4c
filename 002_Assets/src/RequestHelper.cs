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
        TalroraNetCommand.PlayerInfo,            // JP05
        TalroraNetCommand.PlayerInfoHistory,     // JP11
        TalroraNetCommand.UserCostumes,          // JP15
        TalroraNetCommand.UserProtectors,        // JP14
        TalroraNetCommand.UserCharas,            // JP09
        TalroraNetCommand.UserItems,             // JP10
        TalroraNetCommand.UserParts,             // JP13
        TalroraNetCommand.UserPartsSparks,       // JP12
        TalroraNetCommand.GachaActiveList,       // JP20
        TalroraNetCommand.GachaNewFlagDelete,    // JP22
        TalroraNetCommand.UserCommunities,       // JP17
        TalroraNetCommand.CommunityWithParts,    // JP24
        TalroraNetCommand.UserPartsSpareCabinets,//JP16
        TalroraNetCommand.RemindersSet,          //JP41
        TalroraNetCommand.Remind,                //JP42
        TalroraNetCommand.LoginServerBonus,      //JP36
        TalroraNetCommand.LoginServerBonusReceive,
        TalroraNetCommand.Serial131,
        TalroraNetCommand.TutorialCount,         //JP3A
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
        ReqMaxCount = commands.Length;
    }

    /// <summary>
    /// 全てのゲームデータを取得する
    /// </summary>
    public void RequestGameDataAll()
    {
        IsBlocking = true;
        FailedReq = null;
        StartCoroutine(ReqAll());
    }

    IEnumerator ReqAll()
    {
        ReqFinishCount = 0;
        foreach (var cmd in commands)
        {
            // チュートリアルが進んでいなければこのコマンドは取得しない
            if (cmd == TalroraNetCommand.TutorialCount &&
                Talrora.GameDataManager.LoginPlayer != null &&
                Talrora.GameDataManager.LoginPlayer.tutorial_count < 7)
            {
                ++ReqFinishCount;
                continue;
            }

            Talrora.Net.ReqApiBase req = cmd.ToRequest();
            yield return StartCoroutine(Req(req));
            if (req.IsError)
            {
                FailedReq = req;
                IsBlocking = false;
                yield break;
            }

            ++ReqFinishCount;
        }

        Talrora.GameDataManager.Init();
        IsBlocking = false;
    }

    IEnumerator Req(Talrora.Net.ReqApiBase req)
    {
        req.Connect(null, 1000);
        while (req.IsConnecting)
        {
            yield return null;
        }

    }
}
