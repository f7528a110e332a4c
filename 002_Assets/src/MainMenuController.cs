/*
 * Drives the main game screen: it decides at startup whether to open the placement menu, the
 * tutorial or the normal cockpit, and it opens the market, storage, sub-windows and other scenes
 * on top of that screen. The singleton instance lets static helpers instantiate prefabs under this
 * object, each time hiding the cockpit. GoMainMenu checks, in priority order, the login stamp,
 * main quest, friend history, news panel, grow count, pending market option and finished buildings
 * before it shows the cockpit. The cockpit news web view, harvest confirmation popups and the
 * day-based PlayerPrefs keys "Cockpit_News" and "Old_ShowTime" are also handled here, mostly by
 * flags that callbacks and coroutines share.
 */
using UnityEngine;
using System.Collections;
using Talrora.Net;
using Talrora;
using MeldavelMC.Unity;
public class MainMenuController : MonoBehaviour
{

	public GameObject worldRootGo;

	public GameObject cockpitGo;

	public GameObject marketPrefab;

	public GameObject putPrefab;

	public GameObject SubWindowBuildingPrefab;

	public GameObject SubWindowStorePrefab;

	public GameObject SubWindowHousePrefab;

	public GameObject SubWindowSowingPrefab;

	public GameObject SubWindowGrowFlowerPrefab;

	public GameObject SubWindowCharacterPrefab;

	public GameObject tutorialPrefab;

	public GameObject LoginBonusPrefab;

	public GameObject BuildingScenePrefab;

	public GameObject PresentGetPrefab;

	public GameObject storageBoxPrefab;

	public GameObject storageBoxMultiSelectPrefab;

	public GameObject warehouseStockPrefab;

	public GameObject screenShotPrefab;

	public GameObject friendHistoryPrefab;

	public GameObject smWindowPrefab;

	public GameObject cockpitNewsPrefab;

	/// <summary>
	/// Read only in the normal branch of Start and cleared there, so the news panel can appear only
	/// on a Start that follows a point where this was set true.
	/// </summary>
	public static bool cockpitNews_Flg;

	/// <summary>
	/// Created by NewsMove and destroyed by NewsDestroy or Tap_NewsDestroy.
	/// </summary>
	private GameObject webGameObject;

	/// <summary>
	/// Insets, in UI camera world units, from the screen edges; NewsMove turns them into web view
	/// pixel margins.
	/// </summary>
	public float margin_left;

	public float margin_right;

	public float margin_top;

	public float margin_bottom;

	private int AllNews;

	private int BeginnerNews;

	/// <summary>
	/// Set true only at the end of NewsMove, so both news-destroy methods do nothing until the web
	/// view has been built.
	/// </summary>
	private bool newsCloseflg;

	public bool bMarketFlg;

	/// <summary>
	/// Reset to a default in Start and overwritten when the web page sends an "ItemID:" message.
	/// </summary>
	public string bannerItemID;

	/// <summary>
	/// Created on the first GoMarket call and reactivated on later calls instead of being
	/// instantiated again.
	/// </summary>
	private GameObject marketGo;

	/// <summary>
	/// Set by OnLevelUp through GameDataManager.LevelupDelegate; while true, GoMainMenu turns
	/// colliders off and the harvest popups stay hidden.
	/// </summary>
	private bool bLvupWait;

	public bool cockPitOpen;

	/// <summary>
	/// Raised when a harvest-all is confirmed and consumed by timeStop2, which shows its message
	/// only if this is still set.
	/// </summary>
	public bool  animFlg;
	/// <summary>
	/// Consumed by timeStop, which shows the seed message once and clears it.
	/// </summary>
	public bool buySeedFlg;

	public AnimationClip seedAnime;
	public AnimationClip HarvestAnime;

	/// <summary>
	/// Loaded from the scene options in OnLevelWasLoaded and handled once by GoMainMenu, which
	/// resets it to None before acting.
	/// </summary>
	private SceneOption sceneOption;

	/// <summary>
	/// When true at Start, the placement menu opens instead of the normal menu; Start clears it so
	/// it applies once.
	/// </summary>
	public static bool goPutMenu;

	/// <summary>
	/// Set in Awake and nulled in OnDestroy; the static Go* helpers dereference it directly, and
	/// only ReturnMainMenu checks it for null.
	/// </summary>
	public static MainMenuController instance
	{
		get;
		private set;
	}

	/// <summary>
	/// Seeds the two news PlayerPrefs keys only when they are absent, so later runs keep the stored
	/// values.
	/// </summary>
	void Awake()
	{
		instance = this;
		animFlg = false;
		buySeedFlg = false;
		if( !PlayerPrefs.HasKey( "Cockpit_News" ) )
		{ 
			PlayerPrefs.SetInt( "Cockpit_News", -1 );
			PlayerPrefs.Save( );
		}

		if( !PlayerPrefs.HasKey( "Old_ShowTime" ) )
		{ 
			// Stored as server Unix seconds plus 9*3600, the same shift CheckLastTime and the
			// news-destroy methods use, so day comparisons stay consistent.
			PlayerPrefs.SetInt( "Old_ShowTime", (int)(MCSystem.GetUnixTimeServerTime( )+9*3600 ));
			PlayerPrefs.Save( );
		}

	}
	/// <summary>
	/// The three branches are exclusive: a pending placement menu first, then a tutorial when
	/// tutorial_count is below 7, otherwise the normal menu with an optional news panel.
	/// </summary>
	void Start()
	{
		bool show_main_quest        = MainQuest.IsShow();
		bool need_display_login     = LoginStamp.IsNeedDisplayLogin();
		bool need_display_history   = FriendHistory.IsNeedDisplay();
		string news_flg = Localization.instance.Get("NOTIFICATION_005");

		newsCloseflg = false;
		bMarketFlg = false;
		bannerItemID = "0010011D";

		// OnDestroy removes this subscription.
		GameDataManager.LevelupDelegate += OnLevelUp;

		if (goPutMenu)
		{
			UICamera.allowInput = true;
			goPutMenu = false;
			// With a manager present, the menu waits for the objects-loaded event; without one it
			// opens at once.
			if (GameMainManager.SharedInstance != null)
			{
				GameMainManager.SharedInstance.bEnableLoadObjects = true;
				GameMainManager.SharedInstance.ObjectLoadedEvent += ObjectLoadToPutMenu;
			}
			else
			{
				GoPutMenu (null);
			}
		}
		else if ((GameDataManager.LoginPlayer != null) && (GameDataManager.LoginPlayer.tutorial_count < 7))
		{
			if (TouchWorld.SharedInstance != null)
			{
				TouchWorld.SharedInstance.IsTouchEnabled = true;
			}
			// A count of 0 instantiates the tutorial immediately; any other count below 7 waits
			// until map objects have loaded.
			if(GameDataManager.LoginPlayer.tutorial_count != 0)
			{
				if(GameMainManager.SharedInstance != null)
				{
					GameMainManager.SharedInstance.bEnableLoadObjects = true;
					GameMainManager.SharedInstance.ObjectLoadedEvent += ObjectLoadToTutorial;
				}
			}
			else
			{
				GameObject obj = (GameObject)Instantiate(tutorialPrefab);
				obj.transform.parent = gameObject.transform;
				obj.transform.localPosition = new Vector3(0,0,500);
				UICamera.allowInput = true;
			}
		}
		
		else
		{

			UICamera.allowInput = true;
			BuildingScene.objList = Map.GetMapObjectFromState(MapObjectPutList.State.BuildCompletion);
			Debug.Log( (cockpitNews_Flg&&!TutorialCompletion.PlayFlag()&&NCLanguageHelper.GetCurrentLanguage()!=NCLanguage.Japanese)+"!!!!!!!!!!!"+BuildingScene.objList.Length );
			Debug.Log( news_flg.Equals("ON"));
			// All four conditions must hold: the flag was raised, no tutorial is playing, the
			// language is not Japanese, and the localized switch reads "ON".
			if( cockpitNews_Flg&&!TutorialCompletion.PlayFlag()&&NCLanguageHelper.GetCurrentLanguage()!=NCLanguage.Japanese&&news_flg.Equals("ON") )
			{
				// Runs before the key is read so that a new day resets "Cockpit_News" to -1 and
				// the panel can show again.
				CheckLastTime( );
				// A stored 1, reached through OnCheckBox toggling, suppresses the panel; so do a
				// pending login stamp, main quest or friend history, which GoMainMenu shows
				// instead.
				if( PlayerPrefs.GetInt( "Cockpit_News" )!= 1 && !need_display_login && !show_main_quest && !need_display_history )
				{
					CameraController.bFlag = false;
					GameObject bannerObj = GameObject.Find( "BannerObject" );
					bannerObj.SendMessage( "GoToOtherScene" );	
					cockpitNewsPrefab.SetActive( true );
					StartCoroutine(NewsMove());
					// Reset to -1 each time the panel opens, so the checkbox state begins from -1
					// on every showing.
					PlayerPrefs.SetInt( "Cockpit_News", -1 );
					PlayerPrefs.Save( );
				}
				else
				{
					cockpitNewsPrefab.SetActive( false );
				}
			}
			else
			{
				cockpitNewsPrefab.SetActive( false );
			}
			cockpitNews_Flg = false;
			// Called even when the panel is shown; GoMainMenu then returns early because
			// cockpitNewsPrefab is active.
			GoMainMenu();
		}

	}
	
	/// <summary>
	/// Unsubscribes itself after running, so it reacts to one objects-loaded event only.
	/// </summary>
	private void ObjectLoadToPutMenu()
	{
		GoPutMenu(null);
		if (GameMainManager.SharedInstance)
		{
			GameMainManager.SharedInstance.ObjectLoadedEvent -= ObjectLoadToPutMenu;
		}
	}

	/// <summary>
	/// Same one-shot pattern as ObjectLoadToPutMenu, but it opens the tutorial.
	/// </summary>
	private void ObjectLoadToTutorial()
	{
		GameObject obj = (GameObject)Instantiate(tutorialPrefab);
		obj.transform.parent = gameObject.transform;
		obj.transform.localPosition = new Vector3(0,0,500);
		UICamera.allowInput = true;
		if (GameMainManager.SharedInstance)
		{
			GameMainManager.SharedInstance.ObjectLoadedEvent -= ObjectLoadToTutorial;
		}
	}

	void OnDestroy()
	{
		instance = null;

		GameDataManager.LevelupDelegate -= OnLevelUp;
	}

	public void OnClickMarket()
	{
		if( !TutorialCompletion.UnlockButton( TutorialCompletion.ButtonID.Market ) )
		{
			return;
		}
		MCDebug.Log( "MainMenu.OnClickMarket" );
		if( GoogleAnalytics.instance && !TutorialCompletion.PlayFlag( ) ){
			GoogleAnalytics.instance.LogEvent("Cockpit","tap_market");
		}
		GoMarket();
	}

	public void OnClickPresent()
	{
		if (TutorialCompletion.PlayFlag())
		{
			return;
		}
		if( GoogleAnalytics.instance && !TutorialCompletion.PlayFlag( ) ){
			GoogleAnalytics.instance.LogEvent("Cockpit","tap_present");
		}
    	GoPresentReceive();
	}

	/// <summary>
	/// Static entry point that forwards to the singleton, so other code can open the present window
	/// without a reference.
	/// </summary>
	public static void GoPresentReceive()
	{
		instance._GoPresentReceive();
	}

	/// <summary>
	/// The camera flag and input are left off here; this method does not restore them.
	/// </summary>
	public void _GoPresentReceive()
	{
		CameraController.bFlag = false;
		cockpitGo.SetActive(false);
		UICamera.allowInput = false;

		GameObject obj = (GameObject)Instantiate(PresentGetPrefab);
		obj.transform.parent = gameObject.transform;
		obj.transform.localPosition = new Vector3(0, 0, 0);
	}

    void OnClickQuest()
    {
        if (TutorialCompletion.PlayFlag())
        {
            return;
        }
		if( GoogleAnalytics.instance && !TutorialCompletion.PlayFlag( ) ){
			GoogleAnalytics.instance.LogEvent("Cockpit","tap_quest");
		}
        if (MainQuest.IsShow())
        {
            MainQuest.Go("Scene_Quest");
            return;
        }

        // Input is blocked during the half-second fade so that no further taps fire before the
        // scene changes.
        UICamera.allowInput = false;
        Fade.SharedInstance.Out(0.5f, () =>
        {
            TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Quest", null);
        });
    }

	void OnClickFriendList()
	{
		if (TutorialCompletion.PlayFlag())
		{
			return;
		}
		if( GoogleAnalytics.instance && !TutorialCompletion.PlayFlag( ) ){
			GoogleAnalytics.instance.LogEvent("Cockpit","tap_friend");
		}
		UICamera.allowInput = false;
		Fade.SharedInstance.Out(0.5f, () =>
			{
				TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_FriendList", null);
			});
	}


	void OnClickGacha()
	{
		if (TutorialCompletion.PlayFlag())
		{
			return;
		}
		if( GoogleAnalytics.instance && !TutorialCompletion.PlayFlag( ) ){
			GoogleAnalytics.instance.LogEvent("Cockpit","tap_box");
		}
		UICamera.allowInput = false;
		Fade.SharedInstance.Out(0.5f, () =>
			{
				
				TalroraApp.SharedInstance.SceneManager.PushScene("Scene_Gacha", null);
			});
	}

    void OnClickNews()
    {
        if (TutorialCompletion.PlayFlag())
        {
            return;
        }
		if( GoogleAnalytics.instance && !TutorialCompletion.PlayFlag( ) ){
			GoogleAnalytics.instance.LogEvent("Cockpit","tap_news");
		}
        TalroraApp.SharedInstance.SceneManager.PushScene("Scene_News", null);
    }

    /// <summary>
    /// Unlike the other cockpit buttons, this one logs no analytics event.
    /// </summary>
    void OnClickReward()
    {
        if (TutorialCompletion.PlayFlag())
        {
            return;
        }

        UICamera.allowInput = false;

        Fade.SharedInstance.Out(0.5f, () =>
        {
            TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_RewardAds", null);
        });
    }

	/// <summary>
	/// Key another scene places in the scene options Hashtable; OnLevelWasLoaded reads it into
	/// sceneOption.
	/// </summary>
	public static readonly string SceneOptionKey = "MainMenuControllerSceneOption";
	public enum SceneOption
	{
		None,
		GoMarketNormal,
		GoMarketTicket,
		GoMarketCoin,
	}

	/// <summary>
	/// Each early return leaves the cockpit hidden for a window or scene that later calls back
	/// here, through ReturnMainMenu, DisplayGrowCount or the news-destroy methods, so the checks
	/// run again. Example: with GrowCount 3 and GoMarketCoin pending, the first call shows the
	/// count window; when it closes the count is 0, so the second call opens the market on the coin
	/// tab.
	/// </summary>
	public void GoMainMenu()
	{
		if( !TutorialCompletion.PlayFlag( ) )
		{
			if( LoginStamp.IsNeedDisplayLogin() )
			{
				var hs = new Hashtable();
				hs[LoginStamp.SceneOptionKey] = LoginStamp.SceneOption.DisplayLogin;
				TalroraApp.SharedInstance.SceneManager.PushScene("Scene_LoginStamp", hs);
				return;
			}
			else if (MainQuest.IsShow())
			{
				MainQuest.Go("Scene_Quest");
				return;
			}
		}

		// Object loading is enabled for every option except GoMarketTicket.
		if (sceneOption != SceneOption.GoMarketTicket) {
			if (GameMainManager.SharedInstance != null) {
				GameMainManager.SharedInstance.bEnableLoadObjects = true;
			}
		}

		if (!TutorialCompletion.PlayFlag ()) {
			if( FriendHistory.IsNeedDisplay() )
			{
				CameraController.bFlag = false;
				cockpitGo.SetActive(false);

				GameObject gameObj = (GameObject)GameObject.Instantiate( friendHistoryPrefab );
				gameObj.transform.parent = transform;

				return;
			}
			else if( cockpitNewsPrefab.activeSelf )
			{
				return;
			}


			// The counter is zeroed before returning so the GoMainMenu call made by
			// DisplayGrowCount does not show the window again.
			if( GameDataManager.GrowCount > 0 )
			{
				StartCoroutine( DisplayGrowCount( GameDataManager.GrowCount ));
				GameDataManager.GrowCount = 0;
				return;
			}

			// Each case resets the option to None first, so a later pass does not repeat the
			// market action.
			switch (sceneOption) 
			{
			case SceneOption.GoMarketNormal:
				sceneOption = SceneOption.None;
				GoMarket ();
				return;
			case SceneOption.GoMarketTicket:
				sceneOption = SceneOption.None;
				Market.SelectTabTicket ();
				return;
			case SceneOption.GoMarketCoin:
				sceneOption = SceneOption.None;
				GoMarket ();
				Market.SelectTabCoin ();
				return;
			}
			// When no building is finished yet, ObjectLoadNormal checks again after map objects
			// load; the cockpit is still shown below.
			if (_BuildingScene ()) {
				return;
		} else if (GameMainManager.SharedInstance != null) {
				GameMainManager.SharedInstance.ObjectLoadedEvent += ObjectLoadNormal;
			}
		}
		// Reached when a tutorial is playing or when no finished building took over the screen.
		TutorialCompletion.topScene = TutorialCompletion.SceneID.Main;
		CameraController.bFlag = true;

		if (TouchWorld.SharedInstance != null)
		{
			TouchWorld.SharedInstance.IsTouchEnabled = true;
		}
		// HarvestMove runs only when the cockpit was hidden and is being shown again.
		if(cockpitGo != null && !cockpitGo.activeSelf)
		{
			cockpitGo.SetActive(true);
				Cockpit c = cockpitGo.gameObject.GetComponent<Cockpit>();
				c.HarvestMove();
		}
		Cockpit.UpdateTimerReset();
		if (!worldRootGo.activeSelf) {
			worldRootGo.SetActive (true);
		}
		if (bLvupWait) {
			GameMainManager.ColliderOff ();
		}
	}

	/// <summary>
	/// Polls the window once per frame until it reports finished, then restores input and returns
	/// to GoMainMenu.
	/// </summary>
	IEnumerator DisplayGrowCount( uint count )
	{
		cockpitGo.SetActive(false);
		UICamera.allowInput = false;
		GameObject obj = (GameObject)Instantiate( smWindowPrefab );
		obj.transform.parent = transform;
		var window = obj.GetComponent< SmWindow >( );
		window.Init( string.Format( Localization.instance.Get( "MATCH3_030" ), count ));
		while( !window.IsFinished )
		{
			yield return null;
		}
		UICamera.allowInput = true;
		GoMainMenu();
		yield break;
	}

	/// <summary>
	/// Unsubscribes before checking so the building overlay is tried once per subscription.
	/// </summary>
	void ObjectLoadNormal()
	{
		if (GameMainManager.SharedInstance)
		{
			GameMainManager.SharedInstance.ObjectLoadedEvent -= ObjectLoadNormal;
		}
		_BuildingScene();
	}

	/// <summary>
	/// Rebuilds BuildingScene.objList from finished buildings; a non-empty list opens the building
	/// overlay, hides the cockpit, blocks input and returns true.
	/// </summary>
	bool _BuildingScene()
	{
		BuildingScene.objList = Map.GetMapObjectFromState(MapObjectPutList.State.BuildCompletion);
		Debug.Log (BuildingScene.objList.Length + "Building||||||||||||||||||||||||||||||||||||");
		if (BuildingScene.objList.Length != 0)
		{
			GameObject obj = (GameObject)Instantiate(instance.BuildingScenePrefab);
			obj.transform.parent = instance.gameObject.transform;
			cockpitGo.SetActive(false);
			UICamera.allowInput = false;
			CameraController.bFlag = false;
			
			return true;
		}
		return false;
	}

	/// <summary>
	/// Disables camera control and hides the cockpit whether the market is new or reused.
	/// </summary>
	public void GoMarket()
	{
		CameraController.bFlag = false;

		if (marketGo == null)
		{
			marketGo = (GameObject)Instantiate(marketPrefab);
			marketGo.transform.parent = gameObject.transform;
		}
		else
		{
			marketGo.SetActive(true);
		}

		cockpitGo.SetActive(false);
	}
	
	/// <summary>
	/// The camera stays enabled here, unlike GoMarket, while the cockpit is hidden.
	/// </summary>
	public void GoPutMenu(MapObject obj)
	{
		CameraController.bFlag = true;
		cockpitGo.SetActive(false);

		GameObject gameObj = (GameObject)GameObject.Instantiate(putPrefab);
		gameObj.transform.parent = gameObject.transform;
	}

	public void GoPhotoMode()
	{
		if(!worldRootGo.activeSelf)
		{
			worldRootGo.SetActive(true);
		}
		GameObject gameObj = (GameObject)GameObject.Instantiate(screenShotPrefab);
		gameObj.transform.parent = transform;
		CameraController.bFlag = true;
	}
	
	public void OnClickStorageBox()
	{
		if (TutorialCompletion.PlayFlag())
		{
			return;
		}
		if( GoogleAnalytics.instance && !TutorialCompletion.PlayFlag( ) ){
			GoogleAnalytics.instance.LogEvent("Cockpit","tap_stock");
		}
		GoStorageBox();
	}
	/// <summary>
	/// Unlike GoStorageBoxMultiSelect, this leaves CameraController.bFlag unchanged.
	/// </summary>
	public static void GoStorageBox()
	{
		instance.cockpitGo.SetActive(false);

		GameObject gameObj = (GameObject)GameObject.Instantiate(instance.storageBoxPrefab);
		gameObj.transform.parent = instance.gameObject.transform;
	}

    public void GoStorageBoxMultiSelect()
    {
        CameraController.bFlag = true;
        cockpitGo.SetActive(false);

        GameObject gameObj = (GameObject)GameObject.Instantiate(storageBoxMultiSelectPrefab);
        gameObj.transform.parent = gameObject.transform;
    }

	/// <summary>
	/// Does nothing when no instance exists, such as after OnDestroy.
	/// </summary>
	public static void ReturnMainMenu()
	{
		if (instance != null)
		{
			instance.GoMainMenu();
		}
	}

	public static void GoSubWindowBuilding (MapObject obj)
	{
		instance.cockpitGo.SetActive(false);

		GameObject gameObj = (GameObject)GameObject.Instantiate(instance.SubWindowBuildingPrefab);
		gameObj.transform.parent = instance.gameObject.transform;

		var script = gameObj.GetComponent<SubWindowBuilding>();
		if (script != null)
		{
			script.Init(obj);
		}
	}

	public static void GoSubWindowStore( MapObject obj )
	{
		instance.cockpitGo.SetActive(false);

		GameObject gameObj = (GameObject)GameObject.Instantiate( instance.SubWindowStorePrefab );
		gameObj.transform.parent = instance.gameObject.transform;

		var script = gameObj.GetComponent<SubWindowStore>();
		if (script != null)
		{
			script.Init(obj);
		}
	}

	/// <summary>
	/// The house and grow-flower windows receive their object through a static Init before
	/// instantiation, while the building, store, sowing and character windows are initialised
	/// through their component afterwards.
	/// </summary>
	public static void GoSubWindowHouse(MapObject obj)
	{
		instance.cockpitGo.SetActive(false);
		SubWindowHouse.Init(obj);

		GameObject gameObj = (GameObject)GameObject.Instantiate(instance.SubWindowHousePrefab);
		gameObj.transform.parent = instance.gameObject.transform;
	}
	
	/// <summary>
	/// Clearing clickSeedAll marks this as a single-planter sowing; OnClickSeedAll sets it true
	/// before calling the array overload.
	/// </summary>
	public static void GoSubWindowSowing(MapObject obj)
	{
		if (SubWindowSowingItem.clickSeedAll) {
			SubWindowSowingItem.clickSeedAll = false;
		}

		GoSubWindowSowing (new MapObject[] { obj });
	}

	public static void GoSubWindowSowing(MapObject[] objs)
	{
        instance.cockpitGo.SetActive(false);
        
		GameObject gameObj = (GameObject)GameObject.Instantiate(instance.SubWindowSowingPrefab);
        gameObj.transform.parent = instance.gameObject.transform;

        var script = gameObj.GetComponent<SubWindowSowing>();
        if (script != null)
        {
			script.Init(objs);
        }
    }

	public static void GoSubWindowGrowFlower(MapObject obj)
	{
		instance.cockpitGo.SetActive(false);
		SubWindowGrowFlower.Init(obj);
		
		GameObject gameObj = (GameObject)GameObject.Instantiate(instance.SubWindowGrowFlowerPrefab);
		gameObj.transform.parent = instance.gameObject.transform;
	}
	
	public static void GoSubWindowCharacter(CharacterObject obj)
	{
		instance.cockpitGo.SetActive(false);
		
		GameObject gameObj = (GameObject)GameObject.Instantiate(instance.SubWindowCharacterPrefab);
		gameObj.transform.parent = instance.gameObject.transform;
		
		var script = gameObj.GetComponent<SubWindowCharacter>();
		if (script != null)
		{
			script.Init(obj);
		}
	}

	void OnLevelUp()
	{
		bLvupWait = true;
	}

	/// <summary>
	/// The stored option value must unbox to int; without the key, sceneOption stays None.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		sceneOption = SceneOption.None;
		var hs = TalroraApp.SharedInstance.SceneManager.sceneOptions;
		if (hs != null && hs.ContainsKey(SceneOptionKey)) {
			sceneOption = (SceneOption)(int)hs [SceneOptionKey];
		}
	}
	
	/// <summary>
	/// Gathers every planter in the WaitFlower state; with none, a popup is shown and no window
	/// opens.
	/// </summary>
	void OnClickSeedAll()
	{
		if (TutorialCompletion.PlayFlag())
		{
			return;
		}
		MapObject[] objs = Map.GetMapObjectFromTypeAndState(MapObjectInfo.Type.Planter, MapObjectPutList.State.WaitFlower);
		if (objs.Length > 0)
		{
			SubWindowSowingItem.clickSeedAll = true;
			GoSubWindowSowing(objs);
		} 
		else
		{
			PopUpWindowFactory.CreateOk(Localization.instance.Get("GARDENING_014"), null, false);
		}
	}
	
	/// <summary>
	/// Only planters in the BlowFlower state count; the harvest starts after the Yes answer, and
	/// timeStop2 shows a follow-up message unless a level-up is pending.
	/// </summary>
	void OnClickSeedAll2()
	{
		if (TutorialCompletion.PlayFlag())
		{
			return;
		}
		MapObject[] objs = Map.GetMapObjectFromTypeAndState(MapObjectInfo.Type.Planter, MapObjectPutList.State.BlowFlower);
		MapObject[] objs2 = Map.GetMapObjectFromType(MapObjectInfo.Type.Planter);
		if (objs.Length > 0)
		{
			PopUpWindowFactory.CreateYesNo(Localization.instance.Get("GARDENING_011"), () =>
			                               {
				StartCoroutine( Map.sharedInstance.HarvestAll( ) );
				if (objs.Length > 0)
				{
					animFlg = true;
					if (!bLvupWait)
					{
						StartCoroutine(timeStop2());
					}

				}
			}, () =>
			{
				Debug.Log("No");
			}, false);
		}
		else
		{
				PopUpWindowFactory.CreateOk(Localization.instance.Get("GARDENING_015"),null, false);
		}
	}



	/// <summary>
	/// Counts every BlowFlower planter free of charge and adds GrowFlower planters in order while
	/// the running ticket cost stays within total_ticket; a planter that would go over is skipped,
	/// but later ones are still tried. Example with 10 tickets and costs 4, 7, 2: 4 is kept (total
	/// 4), 4+7=11 is rejected and the total reverts to 4, 4+2=6 is kept, so two planters are
	/// offered for 6.
	/// </summary>
	void ClickHarvestForce()
	{
		
		if( GameDataManager.LoginPlayer != null && GameDataManager.LoginPlayer.tutorial_count < 7 )
		{
			return;
		}
		int cost = 0;
		int old_cost = 0;
		int new_cost = 0;
		int harvestCount = 0;
		GameObject bannerObj = GameObject.Find( "BannerObject" );
		// Clears any earlier completion so that HarvestWait waits for this harvest only.
		if( Map.sharedInstance != null && Map.sharedInstance.harvestFlg )
		{
			Map.sharedInstance.harvestFlg = false;
		}
		if( Application.loadedLevelName != "Scene_GameMain" )
		{
			return;
		}
		if( Map.sharedInstance == null )
		{
			return;
		}
		MapObject[ ] objs = Map.GetMapObjectFromType(MapObjectInfo.Type.Planter);
		foreach (MapObject obj in objs)
		{
			if (obj.state == MapObjectPutList.State.BlowFlower)
			{
				harvestCount++;
			}
			if (obj.state == MapObjectPutList.State.GrowFlower)
			{
				cost = obj.PaymentHarvest_PopUpWindow();
				new_cost += cost;
				harvestCount++;
				if (new_cost > GameDataManager.PlayerInfo.total_ticket)
				{
					harvestCount = harvestCount-1;
					new_cost = old_cost;
				}
					old_cost = new_cost;
				}
			}
		// When nothing can be harvested, the banner is hidden for the popup and brought back when
		// it closes.
		if (harvestCount <= 0)
		{
			bannerObj.SendMessage( "GoToOtherScene" );
			Talrora.PopUpWindowFactory.CreateOk(Localization.instance.Get("GARDENING_015"),()=>
			                                {
				bannerObj.SendMessage( "BackToOtherScene" );
			}, false);

			return;
		}

		Debug.Log( old_cost+"??????????????????"+harvestCount+"??????????????????" );
		bannerObj.SendMessage( "GoToOtherScene" );
		Talrora.PopUpWindowFactory.CreateYesNo(string.Format(Localization.instance.Get("GARDENING_017"),old_cost,harvestCount),()=>
		                                   {
			// The harvest runs on a separate coroutine object; HarvestWait starts here and polls
			// harvestFlg for its end.
			MCCoroutineObject.ExecCoroutine(Map.sharedInstance.ForceHarvestAll());
			StartCoroutine( HarvestWait(harvestCount ) );
		},
		()=>
		{
			bannerObj.SendMessage( "BackToOtherScene" );
		}, false);
		
			}

	/// <summary>
	/// Blocks input until Map reports the harvest is done, then shows the count unless a level-up
	/// is pending.
	/// </summary>
	IEnumerator HarvestWait(int count )
	{
		GameObject bannerObj = GameObject.Find( "BannerObject" );
		UICamera.allowInput = false;

		while( !Map.sharedInstance.harvestFlg )
		{
			yield return null;
		}
		Map.sharedInstance.harvestFlg = false;
		

		if (!bLvupWait)
			{
				Talrora.PopUpWindowFactory.CreateOk(string.Format(Localization.instance.Get("GARDENING_018"),count),()=>
			{
				bannerObj.SendMessage( "BackToOtherScene" );
			}, false);
			
		}

		UICamera.allowInput = true;
	}
	

	/// <summary>
	/// Routes through GoMainMenu so that the coin tab opens only if no higher-priority window takes
	/// the screen first.
	/// </summary>
	void OnClickCoin()
	{
		sceneOption = SceneOption.GoMarketCoin;
		GoMainMenu ();
	}

	/// <summary>
	/// Blocks input for 2 seconds, then shows the seed message if buySeedFlg is still set.
	/// </summary>
	IEnumerator timeStop()
	{
		UICamera.allowInput = false;
		yield return new WaitForSeconds(2);

		if (buySeedFlg)
		{
			buySeedFlg = false;
			PopUpWindowFactory.CreateOk(Localization.instance.Get("GARDENING_012"), null, false);
		}
 
		UICamera.allowInput = true;
	}

	IEnumerator timeStop2()
	{
		UICamera.allowInput = false;
		yield return new WaitForSeconds(2);
		
		if (animFlg && !bLvupWait)
		{
			animFlg = false;
			PopUpWindowFactory.CreateOk(Localization.instance.Get("GARDENING_013"), null, false);
		}
		
		UICamera.allowInput = true;
	}
	
	public void goTimeStop()
	{
		StartCoroutine(timeStop());
	}

	/// <summary>
	/// Closes the news panel, restores the cockpit and banner, and returns to GoMainMenu for any
	/// remaining windows. When "Cockpit_News" is 1 the close time is saved, so CheckLastTime keeps
	/// the panel suppressed until the shifted day changes.
	/// </summary>
	void NewsDestroy( )
	{
		if( !newsCloseflg )
		{
			return;
		}


		cockpitGo.SetActive(true);
		CameraController.bFlag = true;
		GameObject bannerObj = GameObject.Find( "BannerObject" );
		bannerObj.SendMessage( "BackToOtherScene" );	
		if( PlayerPrefs.GetInt( "Cockpit_News" ) == 1 )
		{ 
			PlayerPrefs.SetInt( "Old_ShowTime", (int)(MCSystem.GetUnixTimeServerTime( )+9*3600 ) );
			Debug.Log( PlayerPrefs.GetInt( "Old_ShowTime" ));
		}
		Destroy( webGameObject );
		cockpitNewsPrefab.SetActive( false );

		GoMainMenu();
	}

	/// <summary>
	/// Multiplying by -1 toggles the stored value between -1 and 1, the two values set elsewhere in
	/// this class.
	/// </summary>
	void OnCheckBox( )
	{
		Debug.Log( "OnCheckBox" );
		int check = PlayerPrefs.GetInt( "Cockpit_News" );
		check *= -1;
		PlayerPrefs.SetInt( "Cockpit_News", check );
		PlayerPrefs.Save( );
		Debug.Log( PlayerPrefs.GetInt( "Cockpit_News" ));
	}

	/// <summary>
	/// Compares day numbers, which are shifted seconds divided by 86400. Example: a stored 90000 is
	/// day 1 and now=180000 is day 2, so the key resets to -1 and the time is saved; a now of
	/// 100000 is still day 1 and changes nothing.
	/// </summary>
	void CheckLastTime( )
	{
		int now = (int)(MCSystem.GetUnixTimeServerTime( )+9*3600);
		Debug.Log(  now/86400+"&"+ PlayerPrefs.GetInt( "Old_ShowTime" )/86400 );
		if( now/86400 > PlayerPrefs.GetInt( "Old_ShowTime" )/86400 )
		{
			PlayerPrefs.SetInt( "Cockpit_News", -1 );
			PlayerPrefs.SetInt( "Old_ShowTime", now);
			PlayerPrefs.Save( );
		}


	}

	/// <summary>
	/// Yields once, then builds the web view; a town level below 15 selects the beginner page.
	/// </summary>
	IEnumerator NewsMove()
	{
		yield return new WaitForSeconds( 0.0f );
		webGameObject = new GameObject("WebViewObject");
		var webviewObject = webGameObject.AddComponent<WebViewObject>();
		Debug.Log( "https://appinfo.game-news.example/" + Talrora.ClientVersion.CurrentVersion+ "/ios/" + ( (GameDataManager.TownInfo.level < 15)? "popup_news_beginner/popup_news_beginner.html": "popup_news/popup_news.html" ));

		//HTMLのURL
		var url = "https://appinfo.game-news.example/" + Talrora.ClientVersion.CurrentVersion+ "/ios/" + ( (GameDataManager.TownInfo.level < 15)? "popup_news_beginner/index.html": "popup_news/index.html" );

		// Page messages are mapped to the same handlers as the cockpit buttons; an unmatched
		// message containing "http" opens externally, and one containing "ItemID" has its
		// "ItemID:" prefix stripped and opens the market.
		webviewObject.Init(Localization.instance.Get("CONNECTION_ERROR_000"),string.Empty, (msg) =>
			{
				MCDebug.Log(string.Format("CallFromJS[{0}]", msg));
				switch(msg)
				{
				case "BannerGacha":
					OnClickBannerGacha( );
					break;
				case "BannerNews":
					OnClickBannerNews( );
					break;
				case "BannerMarketItem":
					OnClickMarket( );
					break;
				case "BannerMarketTicket":
					OnClickBannerMarketTicket( );
					break;
				case "BannerLoginBonus":
					OnClickBannerLoginBonus( );
					break;
				case "BannerQuest":
					OnClickQuest( );
					break;
				case "BannerPresent":
					OnClickPresent( );
					break;
				case "BannerReward":
					OnClickBannerReward( );
					break;
				default:
					if( msg.Contains("http"))
						Application.OpenURL( msg );
					else if( msg.Contains("ItemID") )
					{
						bannerItemID = msg.Replace( "ItemID:", string.Empty );
						GoBannerMarket( );
					}
					break;
				}
			});

		// The injected script defines window.Unity.call, which sends a message by loading a
		// "unity:" URL in a temporary iframe; this is how the page reaches the callback above.
		webviewObject.LoadURL(url);
		webviewObject.SetVisibility(true);

		//JSとの連携を行います。
		webviewObject.EvaluateJS(
			@"window.addEventListener('load', function() {
				window.Unity = {
					call:function(msg) {
						var iframe = document.createElement('IFRAME');
						iframe.setAttribute('src', 'unity:' + msg);
						document.documentElement.appendChild(iframe);
						iframe.parentNode.removeChild(iframe);
						iframe = null;
					}
				}
			}, false);");
		

		// lu and rd are the screen points of the inset corners. Top and bottom margins come
		// straight from their y values, and the equal left and right margins center a box whose
		// width is their vertical distance scaled by 179/125.
		UICamera uicam = UICamera.FindCameraForLayer(0);
		if(uicam != null )
		{
			Camera cam = uicam.cachedCamera;
			if (cam != null)
			{
				Vector3 lu, rd; 
				// Only on this device generation is the bottom inset moved by an extra 20 world
				// units.
				if( iPhoneSettings.generation.ToString( ).IndexOf( "iPhone6Plus" ) != -1 )
				{
					lu = cam.WorldToScreenPoint(new Vector3(-MCCameraResizer2D.ScreenSize.x * 0.5f + margin_left  , -MCCameraResizer2D.ScreenSize.y * 0.5f + margin_top,    0.0f));
					rd = cam.WorldToScreenPoint(new Vector3( MCCameraResizer2D.ScreenSize.x * 0.5f - margin_right ,  MCCameraResizer2D.ScreenSize.y * 0.5f - margin_bottom+20f, 0.0f));
				}
				else
				{
					lu = cam.WorldToScreenPoint(new Vector3(-MCCameraResizer2D.ScreenSize.x * 0.5f + margin_left  , -MCCameraResizer2D.ScreenSize.y * 0.5f + margin_top,    0.0f));
					rd = cam.WorldToScreenPoint(new Vector3( MCCameraResizer2D.ScreenSize.x * 0.5f - margin_right ,  MCCameraResizer2D.ScreenSize.y * 0.5f - margin_bottom, 0.0f));
				}
                                

				webviewObject.SetMargins( 
				                         (int)( 
				                               Screen.width / 2 - 
				                               ( lu.y - rd.y ) * 179f/125f/2f
				                              ), 
				                              (int)lu.y  , 
				                         (int)( Screen.width / 2 - 
				                               ( lu.y - rd.y ) * 179f/125f/2f
				                              )
				                         , 
				                         (int)(Screen.height - rd.y)   );
			}
		}
		// From here on, NewsDestroy and Tap_NewsDestroy are allowed to tear the panel down.
		newsCloseflg = true;
	}

	void OnClickBannerGacha()
	{
		UICamera.allowInput = false;
		
		Fade.SharedInstance.Out(0.5f, () =>
		                        {
			TalroraApp.SharedInstance.SceneManager.PushScene("Scene_Gacha", null);
		});
	}
	void OnClickBannerNews()
	{
		TalroraApp.SharedInstance.SceneManager.PushScene("Scene_News", null);
	}
	/// <summary>
	/// Makes sure the market exists before it is sent the login-stamp message.
	/// </summary>
	void OnClickBannerLoginBonus()
	{
		if( marketGo == null )
		{
			GoMarket( );
		}
		marketGo.SendMessage( "OnClickLoginStamp" );
	}
	void OnClickBannerMarketTicket()
	{
		cockpitGo.SendMessage( "OnClickAddTicket" );
	}
	/// <summary>
	/// The callback first starts TapRewardReturn, which re-enables input after 1 second, including
	/// on error; after that it shows the plugin's offers when they are enabled, otherwise the
	/// reward scene for English.
	/// </summary>
	void OnClickBannerReward()
	{
		UICamera.allowInput = false;

		TalroraNetCommand.REQ_ADD_REWARD_CHECK_COUNT.ToRequest().Connect((bool IsError, TalroraNetResponse res) =>
		                                           {
			StartCoroutine(TapRewardReturn());
			if (IsError)
			{
				return;
			}
			else if( ClientDefine.IsUseTapjoy && TapjoyPlugin.IsEnable )
			{
				TapjoyPlugin.SetUserID(GameDataManager.PlayerInfo.player_id.ToString());
				TapjoyPlugin.ShowOffers();
			}else if( NCLanguageHelper.GetCurrentLanguage()==NCLanguage.English )
			{
				UICamera.allowInput = false;
				Fade.SharedInstance.Out(0.5f, () =>
				                        {
					TalroraApp.SharedInstance.SceneManager.PushScene("Scene_RewardAds", null);
					
				});
			}
			
			
		}, 1000);
	}
	
	IEnumerator TapRewardReturn()
	{
		yield return new WaitForSeconds( 1.0f );
		UICamera.allowInput = true;
	}

	/// <summary>
	/// Closes the news panel without calling GoMainMenu, so the market opens directly over the
	/// restored cockpit.
	/// </summary>
	void GoBannerMarket()
	{
		bMarketFlg = true;
		if( cockpitNewsPrefab.activeSelf )
		{
			Tap_NewsDestroy( );
		}
		GoMarket( );
	}

	public void OnClickMarketBanner()
	{
		if( !TutorialCompletion.UnlockButton( TutorialCompletion.ButtonID.Market ) )
		{
			return;
		}
		GoMarket();
	}
	
	public void OnClickPresentBanner()
	{
		if (TutorialCompletion.PlayFlag())
		{
			return;
		}
    	GoPresentReceive();
	}

	void OnClickQuestBanner()
	{
		if (TutorialCompletion.PlayFlag())
		{
			return;
		}
		if (MainQuest.IsShow())
		{
			MainQuest.Go("Scene_Quest");
			return;
		}
		
		UICamera.allowInput = false;
		Fade.SharedInstance.Out(0.5f, () =>
		                        {
			TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Quest", null);
		});
	}

	/// <summary>
	/// Same as NewsDestroy except that it does not return to GoMainMenu, because its caller opens
	/// the market next.
	/// </summary>
	void Tap_NewsDestroy( )
	{
		if( !newsCloseflg )
		{
			return;
		}
		
		
		cockpitGo.SetActive(true);
		CameraController.bFlag = true;
		GameObject bannerObj = GameObject.Find( "BannerObject" );
		bannerObj.SendMessage( "BackToOtherScene" );	
		if( PlayerPrefs.GetInt( "Cockpit_News" ) == 1 )
		{ 
			PlayerPrefs.SetInt( "Old_ShowTime", (int)(MCSystem.GetUnixTimeServerTime( )+9*3600 ) );
			Debug.Log( PlayerPrefs.GetInt( "Old_ShowTime" ));
		}
		Destroy( webGameObject );
		cockpitNewsPrefab.SetActive( false );

	}
}
