/*
 * Shows one saved history entry. Init stores the log item and Start fills the time, sender and
 * reward labels and the icon, so Init must come first. Tapping the row fades out and opens the
 * loading scene for the sender's game data.
 */
using System.Collections;
using UnityEngine;
using Talrora;

public class PresentHistoryItem : MonoBehaviour
{
	public UISysFontLabel labelTime;
	public UISysFontLabel labelMessage;
	public UISprite spriteIcon;
	
	private PresentLog.Item itemInfo;	
	
	public void Init(PresentLog.Item info)
    {
		this.itemInfo = info;
	}
	
	private void Start()
    {
		labelTime.Text = PresentGet.GetTimeMessage((uint)itemInfo.get_time);
		labelMessage.Text = GetTargetName() + "\n" + GetPresentName();
		labelMessage.FontName = string.Empty;
		spriteIcon.spriteName = GetSpriteName();
	}
	
	private string GetTargetName()
	{
		return string.Format(Localization.instance.Get("PRESENTGET_013"), itemInfo.target_name);
	}
	
	private string GetPresentName()
	{
		// Reports only the first positive reward in the order exp, money, ticket, item, or empty
		// text when none is set; GetSpriteName uses the same order.
		if(itemInfo.get_exp > 0)
		{
			return string.Format(Localization.instance.Get("QUEST_005"), itemInfo.get_exp);
		}
		if(itemInfo.get_money > 0)
		{
			return string.Format(Localization.instance.Get("QUEST_003"), itemInfo.get_money);
		}
		if(itemInfo.get_ticket > 0)
		{
			return string.Format(Localization.instance.Get("QUEST_004"), itemInfo.get_ticket);
		}
		if(itemInfo.get_item_template_id != 0)
		{
		return string.Format(Localization.instance.Get("PRESENTGET_014"), Localization.instance.Get("ITEM_NAME_" + itemInfo.get_item_template_id.ToString("X8")));
	}

	return string.Empty;
	}
	
	private string GetSpriteName()
	{
		if(itemInfo.get_exp > 0)
		{
			return "PresentIcon_002";
		}
		if(itemInfo.get_money > 0)
		{
			return "PresentIcon_000";
		}
		if(itemInfo.get_ticket > 0)
		{
			return "PresentIcon_001";
		}
		if(itemInfo.get_item_template_id != 0)
		{
			return "PresentIcon_003";
		}
		// With no reward set, the icon falls back to the same sprite as money.
		return "PresentIcon_000";
	}
	
	private void OnClickItem()
	{
		SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
			
		UICamera.allowInput = false;
		Fade.SharedInstance.Out(0.5f, ( ) => {
			Hashtable optionArgs = new Hashtable();
			optionArgs[Loading_FriendGameData.OptionKeyTargetPlayerId] = itemInfo.target_player_id;
			// The current scene name is passed so the friend loading scene knows where to return.
			optionArgs[Loading_FriendGameData.OptionKeyReturnScene] = Application.loadedLevelName;
			//フレンドデータ取得してシーン遷移
			TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_LoadingFriendGameData", optionArgs);
		} );
    }
}
