/*
 * Scene controller for the main game. Awake registers the singleton and starts the BGM. Start
 * hooks the level-up callback and runs WaitLoadObject, which clears the gacha asset cache, waits
 * for bEnableLoadObjects, loads map objects and then characters, fades, and raises
 * ObjectLoadedEvent. On resume, it sends the player to the relogin scene or asks the server to fix
 * the time.
 */
using UnityEngine;
using System.Collections;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;

public class GameMainManager : MonoBehaviour 
{
	public static bool			bDisableFixTime = false;

	public static GameMainManager SharedInstance
	{
		get;
		private set;
	}

	public bool		bEnableLoadObjects;

	public event System.Action ObjectLoadedEvent;


	/// <summary>
	/// Static flag that allows only one FixServerTime request at a time; the request's callback
	/// clears it.
	/// </summary>
	private static bool			bReq;

	void Awake()
	{
		SharedInstance = this;
		bEnableLoadObjects = false;

		// だんだん表示する
		Fade.SharedInstance.Out(0f);

		if (SoundPlayer.SharedInstance != null)
		{
			SoundPlayer.SharedInstance.PlayBGM(SoundPlayer.BGM.BGM_01);
		}
	}

	void Start()
	{
		bDisableFixTime = false;
		GameDataManager.LevelupDelegate += OnLevelUp;
		bReq = false;
		StartCoroutine(WaitLoadObject());
	}

	void OnDestroy()
	{
		SharedInstance = null;
		GameDataManager.LevelupDelegate -= OnLevelUp;
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{

		}
		else
		{
			// 通信タイムアウトの場合はログイン画面へ
			if(Talrora.Net.ReqLoginHelper.IsNeedRelogin())
			{
				// Input is disabled, and the async request queue is saved, cleared and marked
				// unsavable before the switch to Scene_ReLogin.
				UICamera.allowInput = false;
				SaveDataManager.Save();
				TalroraRequestManager.SharedInstance.StopRequest();
				TalroraRequestManager.SharedInstance.SaveAsyncQueue();
				TalroraRequestManager.SharedInstance.ClearAsyncQueue();
				TalroraRequestManager.SharedInstance.IsAsyncQueueSavable = false;
				TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_ReLogin", null);
			}
			else if (!bReq && !bDisableFixTime)
			{
				bReq = true;

				TalroraRequestManager.SharedInstance.FixServerTime ( () => {
					bReq = false;
				} );
			}
		}	
	}
	
	public IEnumerator WaitLoadObject()
	{
		// クリアしたアセットをアンロードする
		yield return StartCoroutine(TalroraApp.SharedInstance.GachaAssetManager.ClearCacheAll());

		// フラグが立つまで待つ
		while (!bEnableLoadObjects)
		{
			yield return null;
		}

		// オブジェクトをロードする
		if (Map.sharedInstance != null)
		{
			// The callback sets bFinished, so characters load only after the map reports its
			// objects done.
			bool	bFinished = false;
			Map.sharedInstance.LoadObjects(() => {
				bFinished = true;
			});

			// 終了を待つ
			while (!bFinished)
			{
				yield return null;
			}
		}

		// キャラをロードする
		if (CharaManager.SharedInstance != null)
		{
			CharaManager.SharedInstance.LoadObjects();
		}

		// だんだん暗くする
		Fade.SharedInstance.In(0.6f);

		if( ObjectLoadedEvent != null ) {
			ObjectLoadedEvent();
		}
	}

	void OnLevelUp()
	{
		// Input stays off through LvupWait, which waits 1 s, sends REQ_LVUP_TOWN with the server
		// Unix time, waits 1 s more and pushes Scene_Levelup.
		UICamera.allowInput = false;
		StartCoroutine( LvupWait() );
	}

	IEnumerator LvupWait()
	{
		yield return new WaitForSeconds(1f);
		var req = TalroraNetCommand.REQ_LVUP_TOWN.ToRequest() as ReqLvupTown;
		req.time = (uint)MCSystem.GetUnixTimeServerTime();
		req.Connect(null, 1000);

		yield return new WaitForSeconds(1f);
		TalroraApp.SharedInstance.SceneManager.PushScene("Scene_Levelup", null);
	}

	public static void ColliderOff()
	{
		GameObject	goMain = GameObject.Find ( "Scene_GameMain" );
		if( goMain == null )
		{
			MCDebug.Log("ColliderOff Scene_GameMain not found!!" );
			return;
		}
		
		// GetComponentsInChildren skips inactive objects by default, so only active colliders
		// under Scene_GameMain are disabled.
		Collider[]  colliders = goMain.GetComponentsInChildren<Collider>();
		foreach (Collider c in colliders) {
			c.enabled = false;
		}
	}
}
