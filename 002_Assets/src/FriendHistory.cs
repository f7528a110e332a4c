using UnityEngine;
using Talrora;
using Talrora.Net;

/// <summary>
/// The main menu's friend-history window: what friends did in the town since the player last looked.
/// </summary>
public class FriendHistory : MonoBehaviour
{
	/// <summary>The time of the newest friend action (the last seen time when there is none).</summary>
	public static int GetLastTime()
	{
		int last = SaveDataManager.SaveData != null ? SaveDataManager.SaveData.lastGetFriendHistoryTime : 0;
		roc_friend_action_list list = GameDataManager.FriendActionList;
		if (list != null && list.roc_friend_action_info != null)
		{
			foreach (play_log_info info in list.roc_friend_action_info)
			{
				if (info.time > last)
				{
					last = info.time;
				}
			}
		}
		return last;
	}

	/// <summary>A friend did something since the player last looked.</summary>
	public static bool IsNeedDisplay()
	{
		int seen = SaveDataManager.SaveData != null ? SaveDataManager.SaveData.lastGetFriendHistoryTime : 0;
		return GetLastTime() > seen;
	}

	private void Start()
	{
		SaveDataManager.SaveData.lastGetFriendHistoryTime = GetLastTime();
		SaveDataManager.Save();
	}
}
