/*
 * Drives the options screen. Awake reads saved flags and login states into checkboxes, Start sets
 * labels and holds input until the intro animation ends, and each checkbox or button handler then
 * writes one setting or performs one action. Sound, local notification and push notification
 * settings persist as PlayerPrefs integers where 1 means disabled, so a missing key (read as 0)
 * starts the toggle on. Facebook and Twitter checkboxes can only log out, and each becomes inert
 * once logged out. The redownload path deletes the version file and cached bundle files, then
 * fades to the boot scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Talrora;
using Talrora.Net;
using Talrora.Net.Cache;
using MeldavelMC.Unity;

/// <summary>
/// オプションメニュー
/// </summary>
public class Option : MonoBehaviour
{
	public UICheckbox checkboxSound;
	public UICheckbox checkboxFacebook;
	public UICheckbox checkboxTwitter;
	public UICheckbox checkboxPushNotif;
	public UICheckbox checkboxLocalNotif;
	public UICheckbox checkboxSe;
	
	public UISysFontLabel labelSound;
	public UISysFontLabel labelFacebook;
	public UISysFontLabel labelTwitter;
	public UISysFontLabel labelPushNotif;
	public UISysFontLabel labelLocalNotif;
	public UISysFontLabel labelSe;
	public UISysFontLabel labelRedownload;
	
	public Animation animOptionIn;
	
	private void Awake()
	{
		// Facebookログイン中なら何もしない。
		this.checkboxFacebook.isChecked = this.checkboxFacebook.startsChecked = TALRORAFacebook.GetSharedFacebookInstance().IsLogin();
		// When not logged in, dropping the event receiver and disabling the checkbox keeps toggle
		// messages from reaching OnActivateFacebook, so no logout can start from here.
		if ( this.checkboxFacebook.startsChecked == false)
		{
			// 非アクティブにしておく
			this.checkboxFacebook.eventReceiver = null;
			this.checkboxFacebook.enabled = false;
		}
		
		// ツイッターログイン中なら何もしない
		this.checkboxTwitter.isChecked = this.checkboxTwitter.startsChecked = TALRORATwitter.GetSharedTwitterInstance().IsLogin();
		if ( this.checkboxTwitter.startsChecked == false)
		{
			// 非アクティブにしておく
			this.checkboxTwitter.eventReceiver = null;
			this.checkboxTwitter.enabled = false;
		}
		
		//サウンド保存値があるなら取得してセットしておく
		this.checkboxSound.isChecked = this.checkboxSound.startsChecked = !(PlayerPrefs.GetInt("BgmDisable", 0) == 1);
		
		//通知保存値があるなら取得してセットしておく
		this.checkboxLocalNotif.isChecked = this.checkboxLocalNotif.startsChecked = !(PlayerPrefs.GetInt("NortificationDisable", 0) == 1);
		
		//プッシュ通知状態を取得
		this.checkboxPushNotif.isChecked = this.checkboxPushNotif.startsChecked = !(PlayerPrefs.GetInt("PushNotifDisable", 0) == 1);
	
		// Only isChecked is set, from NGUI's global sound volume rather than PlayerPrefs; any
		// volume below 1, such as 0.5, shows as unchecked, while OnActivateSe only ever writes 1
		// or 0.
		this.checkboxSe.isChecked = NGUITools.soundVolume >= 1f;
	}
	
	private void Start()
	{
		this.labelFacebook.Text = Localization.instance.Get("OPTION_010");
		this.labelTwitter.Text = Localization.instance.Get("OPTION_011");
		this.labelRedownload.Text = Localization.instance.Get("OPTION_017");
		
		// Input stays blocked during the fade-in and intro animation; WaitAnimation turns it back
		// on.
		UICamera.allowInput = false;
        Fade.SharedInstance.In(0.5f);
		StartCoroutine(WaitAnimation());
    }
	
	private IEnumerator WaitAnimation()
	{
		// Polls once per frame; with no Animation assigned the loop ends at once and input returns
		// on the first frame.
		while(this.animOptionIn != null && this.animOptionIn.isPlaying)
		{
			yield return null;
		}
		UICamera.allowInput = true;
	}
	
	//-------------------------------------------
	// 戻るボタンを押しました
	//-------------------------------------------
	private void OnBack()
	{
        // Blocking input first stops further taps during the 0.5 second fade; the title scene
        // loads only from the fade's completion callback.
        UICamera.allowInput = false;
        Fade.SharedInstance.Out(0.5f, ( ) => {
            TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Title");
        });
	}
	
	/// <summary>
    /// facebook連携
    /// </summary>
    private void OnActivateFacebook(bool bChecked)
    {
		//predicate処理ならなにもしない
		if(bChecked == true)
		{
			return;	
		}
		
       	// Input stays blocked until the logout fails or the user dismisses the success popup; on
       	// failure the checkbox keeps the state the user gave it.
       	UICamera.allowInput = false;
  		TALRORAFacebook.Create(TALRORAFacebook.RequestType.Logout, (TALRORAFacebook facebook) => {
            if (facebook.isError())
            {
                MCDebug.Log("[-]Facebook logout error.");
                UICamera.allowInput = true;
                return;
            }

            // ログアウト成功
			Talrora.PopUpWindowFactory.CreateOkLocalize("OPTION_013", () => {
				UICamera.allowInput = true;
				
				// 非アクティブにしておく
				this.checkboxFacebook.eventReceiver = null;
				// Disabling after a successful logout leaves the box unchecked and keeps later
				// toggles from reaching this handler.
				this.checkboxFacebook.enabled = false;
			});
		});
	}
	
	/// <summary>
    /// twitter連携
    /// </summary>
    private void OnActivateTwitter(bool bChecked)
    {
		//predicate処理ならなにもしない
		if(bChecked == true)
		{
			return;	
		}
		
		// Mirrors OnActivateFacebook: only unchecking gets here, and input returns on error or
		// when the popup is closed.
		UICamera.allowInput = false;
        TALRORATwitter.Create(TALRORATwitter.RequestType.Logout, (TALRORATwitter twitter) => {
            if (twitter.isError())
            {
                MCDebug.Log("[-]Twitter logout error.");
                UICamera.allowInput = true;
                return;
            }

			Talrora.PopUpWindowFactory.CreateOkLocalize("OPTION_012", () => {
				UICamera.allowInput = true;
				
				// 非アクティブにしておく
				this.checkboxTwitter.eventReceiver = null;
				this.checkboxTwitter.enabled = false;
			});
		});
	}
	
	/// <summary>
    /// ローカル通知
    /// </summary>
    private void OnActivateLocalNotif(bool bChecked)
    {
		//Saveデータにセット
		int value = bChecked?0:1;
		// Checked maps to 0 and unchecked to 1 because the key stores a disabled flag; Save writes
		// PlayerPrefs to disk immediately.
		PlayerPrefs.SetInt("NortificationDisable", value);
		PlayerPrefs.Save();
		
		//変更ステータスを表示
		this.labelLocalNotif.Text = Localization.instance.Get(value==1?"OPTION_006":"OPTION_005");
	}
	
	/// <summary>
    /// プッシュ通知
    /// </summary>
    private void OnActivatePushNotif(bool bChecked)
    {
		//Saveデータにセット
		int value = bChecked?0:1;
		PlayerPrefs.SetInt("PushNotifDisable", value);
		PlayerPrefs.Save();
		
		//変更ステータスを表示
		this.labelPushNotif.Text = Localization.instance.Get(value==1?"OPTION_015":"OPTION_014");
	}
	
    /// <summary>
    /// mute
    /// </summary>
    private void OnActivateSound(bool bChecked)
    {
	 	//Saveデータにセット
		int flg = bChecked?0:1;
        // flg is 1 when sound is turned off; that value picks the label key and, as true, mutes
        // the BGM currently playing.
        PlayerPrefs.SetInt("BgmDisable", flg);
        PlayerPrefs.Save();
		
		//変更ステータスを表示
		this.labelSound.Text = Localization.instance.Get(flg==1?"OPTION_002":"OPTION_001");
		
		//サウンドのミュート反映
		SoundPlayer.ChangeMuteBGMPlayingObject(flg!=0?true:false);
	}
	
	/// <summary>
    /// SE
    /// </summary>
    private void OnActivateSe(bool bChecked)
    {
		// The SE setting is not stored in PlayerPrefs here; it only changes NGUI's sound volume,
		// which Awake reads back.
		NGUITools.soundVolume = bChecked ? 1.0f : 0.0f;

		//変更ステータスを表示
		this.labelSe.Text = Localization.instance.Get(bChecked?"OPTION_003":"OPTION_004");
	}
	
	/// <summary>
	/// 再ダウンロード
	/// </summary>
	private void OnClickRedownload()
	{
		// Only the Yes callback does anything; choosing No leaves input and files untouched.
		Talrora.PopUpWindowFactory.CreateYesNoLocalize( "OPTION_018", 
		( ) => {
				// Input stays blocked for the whole redownload, since nothing re-enables it before
				// the scene change.
				UICamera.allowInput = false;
				this.StartCoroutine(this.Redownload());
		} , () => {

		});
	}

	/* *
	* 各種AssetBundleデータ再ダウンロード
	* */
	private IEnumerator Redownload(){
		SystematicLoading.Create();
		
		//バージョン管理ファイル削除
		Talrora.Net.VersionManager vm = new Talrora.Net.VersionManager();
		if(System.IO.File.Exists(vm.VersionPath))
		{
			System.IO.File.Delete(vm.VersionPath);
		}
		
		string[] dirs =
		{
			ClientDefine.LocalMapAssetBundleDirectory,
			ClientDefine.LocalLocalizeAssetBundleDirectory,
			ClientDefine.LocalGachaAssetBundleDirectory,
		};
		
		//ファイルを削除
		foreach(string dir in dirs)
		{
			// Missing directories are skipped; GetFiles lists only files directly inside, so
			// subdirectories and their contents are kept.
			if(!System.IO.Directory.Exists(dir))
			{
				continue;
			}
			foreach(string filePath in System.IO.Directory.GetFiles(dir))
			{
				System.IO.File.Delete(filePath);
				// Yielding after each delete spreads the work over frames, one file per frame,
				// before the loading indicator is removed.
				yield return null;
			}
		}
		
		SystematicLoading.Destroy();

        Fade.SharedInstance.Out(0.5f, ( ) => {
            TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Boot");
		});
	}
}
