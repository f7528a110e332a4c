/*
 * Runs one Game Center request sequence as a short-lived scene object. Create spawns a GameObject
 * with this component and calls Init, Start blocks UI input and launches the Req coroutine for the
 * chosen request type, and Update destroys the object once nConnectingStatus reaches End. Each
 * request type chains sub-coroutines: a login check, a friend fetch from Game Center, a server
 * lookup of those friends, a merge into save data, or a friend invitation. They share bError so
 * that a failure skips the later steps. For GetFriends, Invitation and Update, the completion
 * delegate runs before status becomes End, whether or not a step failed.
 */
#define _MC_ENABLE_CONSOLE_LOG_

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


using MeldavelMC.Unity;

using Talrora.Net;

public class TALRORAGameCenter : MonoBehaviour
{
    /// <summary>
    /// Set by the reachability check, Req_Login and Req(ReqApiBase). Req(ReqApiBase) resets it to
    /// false at the start of every server call, so after a server call it reflects only that call.
    /// </summary>
    private bool											bError = false;
    /// <summary>
    /// Update polls this each frame; reaching End is the only thing that restores UI input and
    /// destroys the object.
    /// </summary>
    private ConnectingStatus								nConnectingStatus = ConnectingStatus.None;
    private RequestType										nRequestType;
    private DidConnectionCompletedDelegate					didConnectionCompletedDelegate = null;

    /// <summary>
    /// Filled only by Req_GetFriends with Game Center player id strings; Req_SelectPlayerList reads
    /// its Count, so Req_GetFriends has to run before it.
    /// </summary>
    public List<string>										friendIdList;
    /// <summary>
    /// Init always sets this to empty, and Req_Friend passes it unchanged to
    /// GameCenter.RequestFriend.
    /// </summary>
    private string											invitationRecipients;
    private string											invitationMessage;

    private roc_tw_fb_player_list 							rocTwFbPlayerList = null;
    private roc_friend_player_info							rocFriendPlayerInfo = null;
    /// <summary>
    /// Built by Req_SelectPlayerList; it stays null when there are no friend ids or the server
    /// lookup fails, and every reader checks for null.
    /// </summary>
    public SaveData_FriendList								gameFriendList = null;

    public enum ConnectingStatus
    {
        None,
        Start,
        Wait,
        End,
    }

    public enum RequestType
    {
        Login,
        Logout,
        GetFriends,
        Invitation,
        Update,
    }

    /// <summary>
    /// Receives this instance so the caller can read friendIdList, gameFriendList or isError before
    /// the object is destroyed.
    /// </summary>
    public delegate void DidConnectionCompletedDelegate(TALRORAGameCenter gameCenter);

    /// <summary>
    /// Init runs right after AddComponent so the request type and delegate are set before Unity
    /// calls Start on a later frame.
    /// </summary>
    public static void Create(RequestType nRequestType_, DidConnectionCompletedDelegate _didConnectionCompletedDelegate = null)
    {
        GameObject gameObj = new GameObject("TALRORAGameCenter");
        TALRORAGameCenter gameCenter = gameObj.AddComponent<TALRORAGameCenter>();
        gameCenter.Init(nRequestType_, String.Empty, _didConnectionCompletedDelegate);
    }

    /// <summary>
    /// Same as the other overload but carries the message that Req_Friend sends for an Invitation
    /// request.
    /// </summary>
    public static void Create(RequestType nRequestType_, string _invitationMessage, DidConnectionCompletedDelegate _didConnectionCompletedDelegate = null)
    {
        GameObject gameObj = new GameObject("TALRORAGameCenter");
        TALRORAGameCenter gameCenter = gameObj.AddComponent<TALRORAGameCenter>();
        gameCenter.Init(nRequestType_, _invitationMessage, _didConnectionCompletedDelegate);
    }

    public void Init(RequestType nRequestType_, string _invitationMessage, DidConnectionCompletedDelegate _didConnectionCompletedDelegate = null)
    {
        nRequestType = nRequestType_;
        didConnectionCompletedDelegate = _didConnectionCompletedDelegate;
        invitationRecipients = string.Empty;
        invitationMessage = _invitationMessage;
    }

	void Start()
	{
        // Input stays blocked for the whole sequence; only Update turns it back on when status is
        // End.
        UICamera.allowInput = false;
        MCDebug.Log("connection start.request type=" + nRequestType);
        StartCoroutine(Req(nRequestType));
    }

	// Update is called once per frame
	void Update()
	{
        if (nConnectingStatus == ConnectingStatus.End)
        {
            MCDebug.Log("connection end.");
            UICamera.allowInput = true;
            // Destroys the whole GameObject made by Create, so each instance serves one request.
            DestroyObject(gameObject);
		}
	}

    private IEnumerator Req(RequestType nRequestType_)
    {
        // When offline, no request step runs; status becomes End only when the player presses OK,
        // after which the screen fades out to the title scene.
        if (false == Reachability.IsReachable())
        {
            bError = true;
            Talrora.PopUpWindowFactory.CreateOkLocalize("CONNECTION_ERROR_000", () =>
            {
                nConnectingStatus = ConnectingStatus.End;
                UICamera.allowInput = false;
                Fade.SharedInstance.Out(0.5f, () =>
                    {
                        TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Title", null);
                    });
            }, false);
            yield break;
        }

        switch (nRequestType_)
        {
            case RequestType.Login:
                nConnectingStatus = ConnectingStatus.Start;
                yield return StartCoroutine(Req_Login());
                nConnectingStatus = ConnectingStatus.End;
                break;
            case RequestType.Logout:
                nConnectingStatus = ConnectingStatus.Start;
                yield return StartCoroutine(Req_Logout());
                nConnectingStatus = ConnectingStatus.End;
                break;
            case RequestType.GetFriends:
                nConnectingStatus = ConnectingStatus.Start;
                // bError starts false, so the first check always passes; the second one skips the
                // friend fetch if Req_Login failed.
                if (false == isError())
                {
                    yield return StartCoroutine(Req_Login());
                }
                if (false == isError())
                {
                    yield return StartCoroutine(Req_GetFriends());
                }
                // Runs even after a failed step, so the delegate should check isError before using
                // the results.
                if (null != didConnectionCompletedDelegate)
                {
                    didConnectionCompletedDelegate(this);
                }
                nConnectingStatus = ConnectingStatus.End;
                break;
            case RequestType.Invitation:
                nConnectingStatus = ConnectingStatus.Start;
                if (false == isError())
                {
                    yield return StartCoroutine(Req_Login());
                }
                if (false == isError())
                {
                    yield return StartCoroutine(Req_Friend());
                }
                if (null != didConnectionCompletedDelegate)
                {
                    didConnectionCompletedDelegate(this);
                }
                nConnectingStatus = ConnectingStatus.End;
                break;
            case RequestType.Update:
                nConnectingStatus = ConnectingStatus.Start;
                MCDebug.Log("RequestType.Update start");
                if (false == isError())
                {
                    yield return StartCoroutine(Req_Login());
                }
                if (false == isError())
                {
                    yield return StartCoroutine(Req_GetFriends());
                }
                if (false == isError())
                {
                    yield return StartCoroutine(Req_Register());
                }
                if (null != didConnectionCompletedDelegate)
                {
                    didConnectionCompletedDelegate(this);
                }
                MCDebug.Log("RequestType.Update end");
                nConnectingStatus = ConnectingStatus.End;
                break;
        }
    }

    /// <summary>
    /// Fails in two ways: not logged in (waits for the dialog to close, then sets bError) or logged
    /// in with a different Game Center id than the saved game data (sets bError and, after OK,
    /// returns to the title scene).
    /// </summary>
    private IEnumerator Req_Login()
    {
        MCDebug.Log("game center login.");
        // ログイン中かどうか.
        if (false == GameCenter.IsLogin)
        {
            bool bWaitDialogClose = true;

            Talrora.PopUpWindowFactory.CreateOk(
                string.Format(Localization.instance.Get("FRIENDLIST_014")),
                () =>
                {
                    bWaitDialogClose = false;
                }, false);

            // Yields one frame at a time until the dialog's OK callback clears the flag, so the
            // caller's next isError check happens only after the dialog is closed.
            while (bWaitDialogClose)
            {
                yield return null;
            }

            bError = true;
            yield break;
        }

        // The id must match the one stored in game data; a different account is treated as an
        // error rather than a friend source.
        if (false == Talrora.GameDataManager.IsSameGameCenterId(GameCenter.GameCenterId))
        {
            bError = true;
            Talrora.PopUpWindowFactory.CreateOkLocalize("FRIENDLIST_020", () =>
            {
                nConnectingStatus = ConnectingStatus.End;
                UICamera.allowInput = false;
                Fade.SharedInstance.Out(0.5f, () =>
                    {
                        TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Title", null);
                    });
            }, false);
            yield break;
        }
        MCDebug.Log("game center login(end).");
    }

    private IEnumerator Req_Logout()
    {
        yield break;
    }

    private IEnumerator Req_GetFriends()
    {
        MCDebug.Log("req get friends(start).");

        // A fresh list on each call drops any ids from an earlier fetch.
        friendIdList = new List<string>();

        GameCenter.RequestFriendInfo();

        // The do-while yields at least one frame before the first IsRequestFriendInfo poll, then
        // keeps waiting until the request is no longer pending.
        do
        {
            yield return null;
        }
        while (GameCenter.IsRequestFriendInfo());

        string[] playerIds = GameCenter.GetFriendPlayerIds();
        for (int i = 0; i < playerIds.Length; i++)
        {
            friendIdList.Add(playerIds[i]);
            MCDebug.Log("game center friend=" + playerIds[i]);
        }
        MCDebug.Log("req get friends(end).\n");
    }

    private IEnumerator Req_GetFriendPlayerInfo(uint playerId)
    {
        MCDebug.Log("Req_GetFriendPlayerInfo(start).");
        // Cleared first so that a failed request leaves it null, which is what
        // Req_SelectPlayerList checks to skip that friend.
        rocFriendPlayerInfo = null;
        var req = (ReqGetFriendPlayerInfo)TalroraNetCommand.REQ_GET_FRIEND_PLAYER_INFO.ToRequest();
        req.target_player_id = playerId;
        yield return StartCoroutine(Req(req));

        if (true == bError)
        {
            yield break;
        }
        // The response is read from the shared net cache by class code, not from req, so it must
        // be read before another request replaces that cache entry.
        rocFriendPlayerInfo = (roc_friend_player_info)Talrora.Net.Cache.TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_friend_player_info);
        MCDebug.Log("Req_GetFriendPlayerInfo(end).");
    }

    private IEnumerator Req_SelectPlayerList()
    {
        MCDebug.Log("Req_SelectPlayerList(start).");
        rocTwFbPlayerList = null;
        gameFriendList = null;
        // With no friend ids, gameFriendList stays null and bError is untouched, so Req_Register
        // goes on to merge an empty friend id list into save data.
        if (0 >= friendIdList.Count)
        {
            yield break;
        }

        // Joins the ids with commas and no trailing separator, e.g. ids "x", "y", "z" give
        // "x,y,z".
        string gameCenterIdsCsv = string.Empty;
        bool bFirstItem = true;
        for (int i = 0; i < friendIdList.Count; i++)
        {
            string id = Convert.ToString(friendIdList[i]);
            if (false == bFirstItem)
            {
                gameCenterIdsCsv += ",";
            }
            else
            {
                bFirstItem = false;
            }

            gameCenterIdsCsv += id;
        }
        MCDebug.Log("ReqSelectGameCenterPlayerList.gameCenterIdsCsv=" + gameCenterIdsCsv);

        var req = (ReqSelectGameCenterPlayerList)TalroraNetCommand.REQ_SELECT_GAME_CENTER_PLAYER_LIST.ToRequest();
        req.game_center_ids = gameCenterIdsCsv;
        yield return StartCoroutine(Req(req));

        // ERROR_TWFB_NOT_REGISTER counts as "no registered friends": bError is cleared and
        // gameFriendList stays null, so the save data is still updated. Any other error keeps
        // bError set, and Req_Register skips the update.
        if (true == bError)
        {
            var resultCode = req.Response.ResultCode;
            if (ServerResultCode.ERROR_TWFB_NOT_REGISTER == resultCode)
            {
                MCDebug.Log("Expected server error:ResultCode=" + resultCode);
                bError = false;
                yield break;
            }

            MCDebug.Log("Unexpected server error:ResultCode=" + resultCode);
            yield break;
        }
        rocTwFbPlayerList = (roc_tw_fb_player_list)Talrora.Net.Cache.TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_tw_fb_player_list);
        gameFriendList = new SaveData_FriendList();

        for (int i = 0, len=rocTwFbPlayerList.roc_tw_fb_player_info.Length; i < len; i++)
        {
            uint playerId = rocTwFbPlayerList.roc_tw_fb_player_info[i].player_id;
            // The current player's own entry is excluded from the friend list.
            if (playerId == ReqApiBase.CurrentPlayerID)
            {
                // 自分自身はスルー.
                continue;
            }

            string accountId = rocTwFbPlayerList.roc_tw_fb_player_info[i].account_id;
            // One server round trip per friend, run one after another; a friend whose lookup fails
            // is logged and left out.
            yield return StartCoroutine(Req_GetFriendPlayerInfo(playerId));
            if (null == rocFriendPlayerInfo)
            {
                MCDebug.Log("Req_GetFriendPlayerInfo error.playerId=" + playerId);
                continue;
            }

            string playerName = rocFriendPlayerInfo.player_name;
            int townLevel = rocFriendPlayerInfo.town_level;

            // The display name comes from Game Center by account id, while the name and town level
            // come from the server.
            string displayName = GameCenter.GetFriendPlayerNameById(accountId);
            gameFriendList.addFriendInfoByGameCenter(playerId, playerName, townLevel, accountId, displayName);
        }

        MCDebug.Log("Req_SelectPlayerList(end).");
    }

    private IEnumerator Req_Register()
    {
        MCDebug.Log("Req_Register(start).");
        yield return StartCoroutine(Req_SelectPlayerList());
        if (true == isError())
        {
            // なにもしない.
            yield break;
        }

        updateSaveData_FriendList();

        MCDebug.Log("Req_Register(end).");
    }

    /// <summary>
    /// データの更新.
    /// </summary>
    private void updateSaveData_FriendList()
    {
        // Compares the friend ids already in save data with the ids just fetched; ids in delete
        // are removed, and ids in add are added or updated below.
        Difference differece = new Difference();

        List<uint> gameFriendIdList = getGameFriendIdList();

        // The first argument holds the ids already saved and the second holds the current game
        // friend ids.
        differece.check(SaveDataManager.SaveData.friendList.getFriendIdList().ToArray(), gameFriendIdList.ToArray());

        SaveDataManager.SaveData.friendList.removeFriendInfoByGameCenter(Difference.toUIntList(differece.delete));

        if (null != gameFriendList)
        {
            for (int gameFriendIndex = 0, gameFriendCount = gameFriendList.getFriendCount(); gameFriendIndex < gameFriendCount; gameFriendIndex++)
            {
                SaveData_FriendList.Item gameFriendInfo = gameFriendList.getFriendInfoByIndex(gameFriendIndex);

                uint playerId = gameFriendInfo.playerId;
                string playerName = gameFriendInfo.playerName;
                int townLevel = gameFriendInfo.townLevel;
                string gameCenterId = gameFriendInfo.gameCenterId;
                string gameCenterDisplayName = gameFriendInfo.gameCenterDisplayName;

                // Even for an added id, the save data is checked again, so an id that is already
                // present gets updated instead of duplicated.
                if (differece.add.Contains(playerId))
                {
                    // 新しくゲーム内に追加された.

                    // まだ同じplayerIdが存在しないかチェックしておく。無かったら新しく追加する.
                    int friendInfoIndex = SaveDataManager.SaveData.friendList.getFriendInfoIndexByPlayerId(playerId);
                    if (-1 != friendInfoIndex)
                    {
                        MCDebug.Log("Update SaveData FriendList(add update)\nplayerId=" + playerId + ",displayName=" + gameCenterDisplayName);
                        SaveDataManager.SaveData.friendList.updateFriendInfoByGameCenter(friendInfoIndex, playerName, townLevel, gameCenterId, gameCenterDisplayName);
                    }
                    else
                    {
                        MCDebug.Log("Update SaveData FriendList(add new)\nplayerId=" + playerId + ",displayName=" + gameCenterDisplayName);
                        SaveDataManager.SaveData.friendList.addFriendInfoByGameCenter(playerId, playerName, townLevel, gameCenterId, gameCenterDisplayName);
                    }
                }
                else
                {
                    // 変更がされているかも.

                    // 毎回全てのデータを更新する.
                    int friendInfoIndex = SaveDataManager.SaveData.friendList.getFriendInfoIndexByPlayerId(playerId);
                    // An index of -1 here means an id that was neither added nor found; it is only
                    // logged, and nothing is written for it.
                    if (-1 != friendInfoIndex)
                    {
                        MCDebug.Log("Update SaveData FriendList(update)\nplayerId=" + playerId + ",displayName=" + gameCenterDisplayName);
                        SaveDataManager.SaveData.friendList.updateFriendInfoByGameCenter(friendInfoIndex, playerName, townLevel, gameCenterId, gameCenterDisplayName);
                    }
                    else
                    {
                        MCDebug.Log("Error:Update friend info by GameCenter.gameCenterId=" + gameCenterId);
                    }
                }
            }
        }

        // Saves even when gameFriendList is null, so the removals above are still written.
        SaveDataManager.Save();
    }

    /// <summary>
    /// Generic server call: clears bError, connects, yields each frame while IsConnecting is true,
    /// and sets bError if the request reports an error.
    /// </summary>
    private IEnumerator Req(ReqApiBase req)
    {
        bError = false;
        req.Connect(null, 1000);
        while (req.IsConnecting)
        {
            yield return null;
        }
        if (true == req.IsError)
        {
            bError = true;
            yield break;
        }
    }

    /// <summary>
    /// Returns an empty list, not null, when gameFriendList is null, so callers can use the result
    /// directly.
    /// </summary>
    public List<uint> getGameFriendIdList()
    {
        List<uint> returnList = new List<uint>();
        if (null != gameFriendList)
        {
            for (int gameFriendIndex = 0, gameFriendCount = gameFriendList.getFriendCount(); gameFriendIndex < gameFriendCount; gameFriendIndex++)
            {
                SaveData_FriendList.Item gameFriendInfo = gameFriendList.getFriendInfoByIndex(gameFriendIndex);
                returnList.Add(gameFriendInfo.playerId);
            }
        }
        return (returnList);
    }

    /// <summary>
    /// Sends the invitation with the message from Create and the empty recipients string, then
    /// polls each frame until Game Center reports it finished. This step never sets bError.
    /// </summary>
    private IEnumerator Req_Friend()
    {
        MCDebug.Log("req friend(start).");
        GameCenter.RequestFriend(invitationRecipients, invitationMessage);

        do
        {
            yield return null;
        }
        while (GameCenter.IsRequestFriend());

        MCDebug.Log("req friend(end).");
    }

    /// <summary>
    /// Reports the flag left by the most recent step; completion delegates use it to tell whether
    /// the results are usable.
    /// </summary>
    public bool isError()
    {
        return bError;
    }
}
