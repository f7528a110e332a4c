/*
 * Pause overlay: a full-screen collider blocks touches beneath it, Start shows the mission text
 * and re-enables input, and the buttons resume, give up after confirmation, or open the market.
 * Init must be called first for Back to run its callback.
 */
using UnityEngine;
using System;
using Talrora;
using Talrora.Net;

public class Match3_Main_Pause : MonoBehaviour 
{
	public UISysFontLabel labelMission = null;
    
    private Action backCallback = null;
	
	private void Awake()
	{
		BoxCollider coll = this.gameObject.AddComponent<BoxCollider>();
		coll.size = new Vector3(MCCameraResizer2D.ScreenSize.x, MCCameraResizer2D.ScreenSize.y, 0f);
	}

	private void Start()
	{
		// With no entry for the next level the final-level text is shown; otherwise the current
		// level's clear count fills the format.
		tm_minigame_levelup_info_0_list levelData = Match3.GameData.CachedLvupInfo.Get(Match3.GameData.Level + 1);
		if (levelData == null) {
			this.labelMission.Text = Localization.instance.Get("MATCH3_015");
		} else {
			this.labelMission.Text = string.Format(Localization.instance.Get("MATCH3_007"), Match3.GameData.LevelupInfo.lvup_cond_num);
		}
		
		UICamera.allowInput = true;
	}
    
    public void Init(Action _delegate)
    {
        this.backCallback = _delegate;
    }
	
	private void OnClickBack()
	{
		// Destroy takes effect at frame end, so the callback below still runs.
		UnityEngine.Object.Destroy(this.gameObject);
        
        if (this.backCallback != null) {
            this.backCallback.Invoke();
        }
	}
	
	private void OnClickGiveUp()
	{
		PopUpWindowFactory.CreateYesNoLocalize("MATCH3_008", delegate() {
			UICamera.allowInput = false;
			Fade.SharedInstance.Out(0.5f, delegate() {
				TalroraApp.SharedInstance.SceneManager.ReplaceScene("Scene_Match3_Result", null);
			});
		}, delegate() {
			;
		}, false);
	}
	
	private void OnClickMarket()
	{
		if (Match3_Main.SharedInstance == null) {
			return ;
		}
		
		Match3_Main.SharedInstance.MakeMarket();
	}
}
