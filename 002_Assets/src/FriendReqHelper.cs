/*
 * Wraps five friend requests (application, cancel, ok, ng and kill) that share one pattern. Each
 * sends the request with the target player id and treats one result code as a success that shows
 * no dialog. It then refreshes the friend list and shows a localized confirmation naming the
 * player. The caller's callback runs once per call, whether the action, the refresh or neither
 * succeeds.
 */
using UnityEngine;
using MeldavelMC.Unity;
using Talrora;
using Talrora.Net;
using Talrora.Net.Cache;


/// <summary>
/// フレンド関連のJSONリクエストのヘルパークラス
/// </summary>
public static class FriendReqHelper
{
	/// <summary>
	/// Result code that Application and Ok let pass: the flow continues, but no confirmation dialog
	/// is shown.
	/// </summary>
	const int ResultCodeAlreadyApplied = 165;
	/// <summary>
	/// Same role as ResultCodeAlreadyApplied, used by Cancel, Ng and Kill.
	/// </summary>
	const int ResultCodeAlreadyCanceled = 169;

	public static void Application(uint target_player_id, string player_name, System.Action callback)
	{
		// Captured by both lambdas: it is set in the request callback and read in the refresh
		// callback.
		bool bDisableDialog = false;
		var req = TalroraNetCommand.REQ_FRIEND_APPLICATION.ToRequest() as ReqFriendApplication;
		req.target_player_id = target_player_id;
		req.Connect((IsError, response) =>
		{
			if (IsError)
			{
				// A null response on error cannot match the code, so it takes the plain failure
				// branch.
				if (response != null && (int)response.ResultCode == ResultCodeAlreadyApplied)
				{
					bDisableDialog = true;
				}
				else
				{
					if (callback != null)
						callback();
					// On any other error the friend list is not refreshed and no dialog appears.
					return;
				}
			}

			FriendReqHelper.UpdateFriendList((bError) =>
			{
				// The dialog needs both a successful refresh and an action that was not already
				// done; the callback runs either way.
				if (!bError && !bDisableDialog)
				{
					PopUpWindowFactory.CreateOk(string.Format(Localization.instance.Get("FRIENDTOWN_013"), player_name));
				}

				if (callback != null)
				{
					callback();
				}
			});
		});
	}

	/// <summary>
	/// Same flow as Application, but with ResultCodeAlreadyCanceled and FRIENDTOWN_015 as the
	/// message key.
	/// </summary>
	public static void Cancel(uint target_player_id, string player_name, System.Action callback)
	{
		bool bDisableDialog = false;
		var req = TalroraNetCommand.REQ_FRIEND_CANCEL.ToRequest() as ReqFriendCancel;
		req.target_player_id = target_player_id;
		req.Connect((IsError, response) =>
		{
			if (IsError)
			{
				if (response != null && (int)response.ResultCode == ResultCodeAlreadyCanceled)
				{
					bDisableDialog = true;
				}
				else
				{
					if (callback != null)
						callback();
					return;
				}
			}

			FriendReqHelper.UpdateFriendList((bError) =>
			{
				if (!bError && !bDisableDialog)
				{
					PopUpWindowFactory.CreateOk(string.Format(Localization.instance.Get("FRIENDTOWN_015"), player_name));
				}

				if (callback != null)
					callback();
			});
		});
	}

	/// <summary>
	/// Same flow as Application, including its result code, with FRIENDTOWN_017 as the message key.
	/// </summary>
	public static void Ok(uint target_player_id, string player_name, System.Action callback)
	{
		bool bDisableDialog = false;
		var req = TalroraNetCommand.REQ_FRIEND_OK.ToRequest() as ReqFriendOk;
		req.target_player_id = target_player_id;
		req.Connect((IsError, response) =>
		{
			if (IsError)
			{
				if (response != null && (int)response.ResultCode == ResultCodeAlreadyApplied)
				{
					bDisableDialog = true;
				}
				else
				{
					if (callback != null)
						callback();
					return;
				}
			}

			FriendReqHelper.UpdateFriendList((bError) =>
			{
				if (!bError && !bDisableDialog)
				{
					PopUpWindowFactory.CreateOk(string.Format(Localization.instance.Get("FRIENDTOWN_017"), player_name));
				}

				if (callback != null)
					callback();
			});
		});
	}

	/// <summary>
	/// Same flow as Cancel, sharing its result code and message key.
	/// </summary>
	public static void Ng(uint target_player_id, string player_name, System.Action callback)
	{
		bool bDisableDialog = false;
		var req = TalroraNetCommand.REQ_FRIEND_NG.ToRequest() as ReqFriendNg;
		req.target_player_id = target_player_id;
		req.Connect((IsError, response) =>
		{
			if (IsError)
			{
				if (response != null && (int)response.ResultCode == ResultCodeAlreadyCanceled)
				{
					bDisableDialog = true;
				}
				else
				{
					if (callback != null)
						callback();
					return;
				}
			}

			FriendReqHelper.UpdateFriendList((bError) =>
			{
				if (!bError && !bDisableDialog)
				{
					PopUpWindowFactory.CreateOk(string.Format(Localization.instance.Get("FRIENDTOWN_015"), player_name));
				}
				if (callback != null)
					callback();
			});
		});
	}
	/// <summary>
	/// Same flow as Cancel, sharing its result code and message key.
	/// </summary>
	public static void Kill(uint target_player_id, string player_name, System.Action callback)
	{
		bool bDisableDialog = false;
		var req = TalroraNetCommand.REQ_FRIEND_KILL.ToRequest() as ReqFriendKill;
		req.target_player_id = target_player_id;
		req.Connect((IsError, response) =>
		{
			if (IsError)
			{
				if (response != null && (int)response.ResultCode == ResultCodeAlreadyCanceled)
				{
					bDisableDialog = true;
				}
				else
				{
					if (callback != null)
						callback();
					return;
				}
			}

			FriendReqHelper.UpdateFriendList((bError) =>
			{
				if (!bError && !bDisableDialog)
				{
					PopUpWindowFactory.CreateOk(string.Format(Localization.instance.Get("FRIENDTOWN_015"), player_name));
				}
				if (callback != null)
					callback(); 
			});
		});
	}

	/// <summary>
	/// TotalInfoが持つフレンドリストを更新します。
	/// </summary>
	/// <param name="callback">bool: エラーフラグ</param>
	public static void UpdateFriendList(System.Action<bool> callback)
	{
		ReqGetFriendList req = TalroraNetCommand.REQ_GET_FRIEND_LIST.ToRequest() as ReqGetFriendList;
		req.Connect((IsError, response) =>
		{
			// Local friend data is updated only when the fetch succeeded. The callback receives
			// the error flag, so true means failure.
			if (!IsError)
			{
				GameDataManager.UpdateFriendList();
			}

			if (callback != null)
				callback(IsError);
		});
	}
}
