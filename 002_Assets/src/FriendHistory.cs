using System.Collections.Generic;
using UnityEngine;
using Talrora;
using Talrora.Net;

/// <summary>
/// The friend-history window (main menu, friend list): what friends did in the town, newest first.
/// </summary>
public class FriendHistory : MonoBehaviour
{
	/// <summary>What a friend did (play_log_info.type), as the server logs it.</summary>
	enum ActionType
	{
		FriendTap = 1,
		Present = 2,
		FriendOk = 3,
	}

	/// <summary>One line per friend action: the friend's name, what was done and when.</summary>
	public UISysFontLabel labelHistory;

	/// <summary>The friend actions the client holds (none when it holds no list).</summary>
	static play_log_info[] GetActions()
	{
		roc_friend_action_list list = GameDataManager.FriendActionList;
		return list != null && list.roc_friend_action_info != null ? list.roc_friend_action_info : new play_log_info[0];
	}

	/// <summary>The time of the newest friend action (the last seen time when there is none).</summary>
	public static int GetLastTime()
	{
		int last = SaveDataManager.SaveData != null ? SaveDataManager.SaveData.lastGetFriendHistoryTime : 0;
		foreach (play_log_info info in GetActions())
		{
			if (info.time > last)
			{
				last = info.time;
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
		List<play_log_info> actions = new List<play_log_info>(GetActions());
		actions.Sort((a, b) => b.time - a.time);
		List<string> lines = new List<string>();
		foreach (play_log_info info in actions)
		{
			lines.Add(info.player_name + " " + GetActionText(info) + " " + PresentGet.GetTimeMessage((uint)info.time));
		}
		labelHistory.Text = string.Join("\n", lines.ToArray());

		SaveDataManager.SaveData.lastGetFriendHistoryTime = GetLastTime();
		SaveDataManager.Save();
	}

	/// <summary>What was done: the ticket pieces a friend's watering gave, the present sent, the friendship accepted.</summary>
	static string GetActionText(play_log_info info)
	{
		switch ((ActionType)info.type)
		{
		case ActionType.FriendTap:
			return string.Format(Localization.instance.Get("PRESENTGET_002"), Localization.instance.Get("PRESENTGET_021"), info.value);
		case ActionType.Present:
			return string.Format(Localization.instance.Get("PRESENTGET_014"), Localization.instance.Get("ITEM_NAME_" + info.item_template_id.ToString("X8")));
		case ActionType.FriendOk:
			return string.Format(Localization.instance.Get("FRIENDTOWN_017"), info.player_name);
		default:
			return string.Empty;
		}
	}

	/// <summary>The back button: closes the window, back to the main menu where it opened there.</summary>
	private void OnClickBack()
	{
		MainMenuController.ReturnMainMenu();
		Destroy(gameObject);
	}
}
