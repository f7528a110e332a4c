/*
 * Looks up a player by the entered invite code and, after the player confirms, loads that player's
 * town, recording Search as the return point when opened from the friend list scene. Empty input,
 * no match and the player's own code each end in a popup. Input is locked while the request runs
 * and is released on every outcome except a confirmed visit.
 */
using System.Collections;

using UnityEngine;
using MeldavelMC.Unity;

using Talrora.Net;
using Talrora;

public class FriendSearchInviteCode : MonoBehaviour
{
	public UISysFontLabel labelInviteCode;
			
	void Start()
	{
		// Enables input when the panel appears, whatever state the previous screen left it in.
		UICamera.allowInput = true;
	}

	void OnClickOK()
	{
		// 入力していなかったら何もしない
		if (labelInviteCode == null || string.IsNullOrEmpty(labelInviteCode.Text))
		{
			PopUpWindowFactory.CreateOkLocalize("FRIENDLIST_028", null);
			return;
		}

		// 検索ボタン押せないように
		UICamera.allowInput = false;
		
		ReqGetPlayerInviteCode req = TalroraNetCommand.REQ_GET_PLAYER_INVITE_CODE.ToRequest() as ReqGetPlayerInviteCode;
		// A UserNotFound error shows FRIENDLIST_031, the same text as the empty-result branch
		// below.
		req.invite_code = labelInviteCode.Text;

		// [16]User not found. (invite_codeが合致するプレイヤーがいない)
		req.OverwriteErrorString[ServerResultCode.UserNotFound] = Localization.instance.Get("FRIENDLIST_031");
		
		req.Connect(delegate(bool IsError, TalroraNetResponse response) {
			
			if (IsError)
			{
				// エラーが出た場合は何もしない
				UICamera.allowInput = true;
				return;
			}

			roc_player_list playerList = response.Result[ServerClassCode.roc_player_list] as roc_player_list;

			if (playerList == null
			    || playerList.roc_player_simple_info == null
			    || playerList.roc_player_simple_info.Length <= 0)
			{
				UICamera.allowInput = true;
				PopUpWindowFactory.CreateOkLocalize("FRIENDLIST_031", null);
				return;
			}

			// Only the first match is used; matching the player's own id is refused.
			player_simple_info player = playerList.roc_player_simple_info[0];
			if (player.player_id == GameDataManager.PlayerInfo.player_id)
			{
				PopUpWindowFactory.CreateOkLocalize("FRIENDLIST_033", delegate{
					// もとに戻る
					UICamera.allowInput = true;	
				});
				return;
			}

			PopUpWindowFactory.CreateYesNo(string.Format(Localization.instance.Get("FRIENDLIST_029"), player.player_name), delegate{
				
				// Recorded only when opened from the friend list scene, so the return from the
				// town reopens this search panel.
				if (Application.loadedLevelName == "Scene_FriendList")
				{
					// 戻ってきた時フレンド検索からお友達リストに戻る
					FriendList.SetLastSeq(FriendList.LastSequence.Search);
				}

				UICamera.allowInput = false;
				Fade.SharedInstance.Out(0.5f, delegate{
					System.Collections.Hashtable option = new System.Collections.Hashtable();
					option[Loading_FriendGameData.OptionKeyTargetPlayerId] = player.player_id;
					option[Loading_FriendGameData.OptionKeyReturnScene] = Application.loadedLevelName;
					TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_LoadingFriendGameData", option);
				});

            }, delegate{
                // もとに戻る
                UICamera.allowInput = true;
            }, true);

			
		});
	}
	
	void OnClickBack()
	{
		// Closing the panel destroys its object; the friend list beneath stays as it was.
		Destroy(gameObject);
	}

}
