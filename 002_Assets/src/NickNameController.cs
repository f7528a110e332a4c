/*
 * Runs the nickname entry screen. OK checks that the name is non-empty, asks for confirmation and
 * rejects banned words. It then sends a create-player request and, on success, fades to the
 * game-data loading scene. Input is disabled during each step and re-enabled on every path that
 * stops short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Talrora;
using Talrora.Net;

/// <summary>
/// ニックネーム入力画面制御クラス
/// </summary>
public class NickNameController : MonoBehaviour 
{
	public UISysFontInput inputName;
	public UISysFontInput inputInviteCode;
	public GameObject saveEraseGo;
	
	void Start () 
	{
		//iPad対策：フォントが適用しないため、デフォルトフォント名を指定
		inputName.label.FontName = string.Empty;
		Fade.SharedInstance.In(0.5f,()=>{
			UICamera.allowInput=true;
		});
	}
	
	void OnClickOK()
	{
		UICamera.allowInput = false;
		if(string.IsNullOrEmpty(inputName.text)){
			PopUpWindowFactory.CreateOkLocalize("NICKNAME_002", () => {
				UICamera.allowInput = true;
			});			
			return;
		}

		PopUpWindowFactory.CreateYesNo(string.Format(Localization.instance.Get("NICKNAME_001"), inputName.text), () => {
			StartCoroutine(CheckName());
		}, () => {
			UICamera.allowInput = true;
		}, true);
	}
	
	private IEnumerator CheckName()
	{
		
		// NGワードチェック
		if(IsNgWord(inputName.text))
		{
			PopUpWindowFactory.CreateOkLocalize("NICKNAME_003", () => {
				UICamera.allowInput = true;
			});
			
			yield break;
		}
		
		ReqCreatePlayerInfo req = (ReqCreatePlayerInfo)TalroraNetCommand.REQ_CREATE_PLAYER_INFO.ToRequest();
		req.player_name = inputName.text;
		// The invite code is optional; a missing field or empty text sends an empty string.
		req.invite_code = (inputInviteCode != null && !string.IsNullOrEmpty(inputInviteCode.text))? inputInviteCode.text : string.Empty;
		req.Connect(null, 1000);
		
		// Polls once per frame until the request finishes.
		while(req.IsConnecting)
		{
			yield return null;
		}
		
		// On error, input is restored so the player can retry from this screen.
		if(req.IsError)
		{
			UICamera.allowInput = true;
			yield break ;
		}
		Fade.SharedInstance.Out(0.5f,()=>{
			//ゲームデータ受信シーンへ
			TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_LoadingGameData");
		});
		yield break ;
	}
	
	public static bool IsNgWord(string name)
	{
		tm_ng_word_text nw = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_ng_word_text>();
		// A name is banned if it equals a whole-word entry or contains any partial entry as a
		// substring.
		var ng = nw.items.Where(p => p.ng_word == name).ToArray();
		if(ng.Length>0)
			return true ;
		
		tm_ng_word_part_text npw = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_ng_word_part_text>();
		var pt = npw.items.Where(p => name.Contains(p.ng_word)).ToArray();
		if(pt.Length>0)
			return true ;
		
		return false ;
	}

	void OnClickSaveErase()
	{
		PopUpWindowFactory.CreateOkLocalize("NICKNAME_006",null);
	}
}
