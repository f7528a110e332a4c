/*
 * Runs a guided tutorial as nested coroutines, choosing a sequence from a persisted tutorial
 * counter. TutorialPlay runs the sequence for the current tutorialCount. Each sequence is a
 * per-frame step machine that polls the static topScene and actionFlag (read here but never
 * assigned) and map or market objects. It shows localized messages and arrow markers and sets
 * unlockItemID and unlockButtonID, which UnlockItem and UnlockButton check against queried IDs.
 * NextSeq and Seq000 advance the counter locally, on the login player, and through a server
 * request. When the login player's count reaches 7, the loop stops, login bonus info is fetched if
 * missing, and EndTutorial clears instance so every unlock check passes again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Talrora;
using Talrora.Net;

public class TutorialCompletion : MonoBehaviour {
	/// <summary>
	/// Bit flags tested against actionFlag with bitwise AND; for example actionFlag 0x05 means both
	/// Harvest and ShopSales are set.
	/// </summary>
	public enum ActionID {
		Harvest			= 0x01,
		Building		= 0x02,
		ShopSales		= 0x04
	}

	public enum ButtonID {
		None			= 0,
		Lock			= 1,
		Market			= 2,
		MapObject		= 3,
		Harvest			= 4,
		MapWaitFlower	= 5,
		MapGrowFlower	= 6,
		MapBlowFlower	= 7,
		MapBuilding		= 8,
		MapShopSale		= 9,
		MapShopSales	= 10,
	}

	/// <summary>
	/// SubWindowBuilding and SubWindowShopSale take the implicit values 5 and 6.
	/// </summary>
	public enum SceneID {
		Main			= 0,
		Market			= 1,
		MainQuest		= 2,
		Dialog			= 3,
		SubWindowSowing	= 4,
		SubWindowBuilding,
		SubWindowShopSale,
	}

	/// <summary>
	/// Shop item ID used by Seq003 to Seq006, both as the unlocked item and as the map lookup key.
	/// </summary>
	private const int	shopID = (18 << 16);

	public	GameObject	arrowPrefab;
	/// <summary>
	/// Holds only the most recently instantiated arrow; CmdArrowClose destroys just this one.
	/// </summary>
	private	GameObject	arrowObject;
	/// <summary>
	/// Each CmdArrowOpenEX call replaces this list, so CmdArrowCloseEX destroys only the arrows
	/// from the latest call.
	/// </summary>
	private	static List<GameObject>	arrowObjectList;
	public	GameObject	messagePrefab;
	private	TutorialWindow	messageObject;

	public	static	SceneID	topScene;
	/// <summary>
	/// While a tutorial instance exists, UnlockItem returns true only for this ID.
	/// </summary>
	public	static	int		unlockItemID;
	public	static	ButtonID	unlockButtonID;
	/// <summary>
	/// Bit set of ActionID values.
	/// </summary>
	public	static	int		actionFlag;


	private	UICamera	camGame; 

	public	static	TutorialCompletion	instance;
	/// <summary>
	/// Set by CmdMessage and cleared by OnMessage, which the window button calls.
	/// </summary>
	private	bool	bMessage;
	/// <summary>
	/// Mirrors LoginPlayer.tutorial_count and selects the sequence in TutorialPlay.
	/// </summary>
	public	static int	tutorialCount = 0;

	void Awake () {
		// Set before Start, so PlayFlag and the unlock checks report an active tutorial from the
		// first frame.
		instance = this;
	}
	// Use this for initialization
	void Start () {
		tutorialCount = GameDataManager.LoginPlayer.tutorial_count;
		StartCoroutine (instance.TutorialPlay ());		
		camGame = UICamera.FindCameraForLayer(9);		
	}
	
	/// <summary>
	/// Clearing instance makes PlayFlag false and makes UnlockItem and UnlockButton return true for
	/// every ID.
	/// </summary>
	void EndTutorial () {
		instance = null;
		GameObject.Destroy (this.gameObject);
		Market.SetTab(Market.Tab.Special);
		MainMenuController.ReturnMainMenu();
	}

	public static bool PlayFlag () {
		return instance != null ? true : false;		
	}

	/// <summary>
	/// Each pass runs the sequence for tutorialCount, waits 1 second, then checks the login
	/// player's count. For example, count 2 runs Seq003, whose ExitSeq raises it to 3, so the next
	/// pass runs Seq004. Counts 4 to 6 fall to default, where ExitSeq only increments, so the run
	/// goes 4→5→6→7 and stops. A sequence that returns without advancing, such as Seq002 with no
	/// matching map object, is simply rerun on the next pass.
	/// </summary>
	private IEnumerator TutorialPlay() {
		while (true) {
			switch (tutorialCount) {
			case 0:
				yield return StartCoroutine (Seq000()); yield return StartCoroutine (CmdWait (1f));
				break;
			case 1:
				Fade.SharedInstance.In (0.5f, null);
				yield return StartCoroutine (Seq002()); yield return StartCoroutine (CmdWait (1f));
				break;
			case 2:
				Fade.SharedInstance.In (0.5f, null);
				yield return StartCoroutine (Seq003()); yield return StartCoroutine (CmdWait (1f));
				break;
			case 3:
				Fade.SharedInstance.In (0.5f, null);
				yield return StartCoroutine (Seq004()); yield return StartCoroutine (CmdWait (1f));
				break;
			default:
				yield return StartCoroutine(ExitSeq());					
				break;
			}
			if (7 <= GameDataManager.LoginPlayer.tutorial_count)
				break;
		}
		// The login bonus request is sent only when no info is loaded yet.
		if (GameDataManager.LoginBonusInfo == null)
		{
			yield return StartCoroutine(CheckLoginBonus());
		}

		EndTutorial ();	
	}
	
	/// <summary>
	/// Advances the counter one step at a time, waiting for each server request, until it reaches
	/// 7, then ends the tutorial and re-enables UI input.
	/// </summary>
	private IEnumerator TutorialSkip() {

		while (true) {
			yield return StartCoroutine(NextSeq ());
			if (7 <= GameDataManager.LoginPlayer.tutorial_count)
				break;
		}
		EndTutorial ();	
		UICamera.allowInput = true;
	}

	/// <summary>
	/// Arrows are removed and the counter is advanced before the window closes, so the message
	/// stays visible while the request runs.
	/// </summary>
	private IEnumerator ExitSeq() {
		yield return StartCoroutine(CmdArrowClose ());
		yield return StartCoroutine(CmdArrowCloseEX ());
		yield return StartCoroutine(NextSeq ());
		yield return StartCoroutine(CmdWindowClose ());
	}

	
	/// <summary>
	/// Polls the request once per frame; on error it returns without calling UpdateLoginBonusInfo.
	/// </summary>
	private IEnumerator CheckLoginBonus()
	{
		ReqCheckLoginBonus	req	= TalroraNetCommandExtension.ToRequest (TalroraNetCommand.REQ_CHECK_LOGIN_BONUS) as ReqCheckLoginBonus;
		req.Connect (null, 1000);
		while (req.IsConnecting)
		{
			yield return null;
		}
		
		if (req.IsError)
		{
			yield break;
		}
		
		GameDataManager.UpdateLoginBonusInfo ();
		
	}

	private IEnumerator CmdWait(float sec) {
		yield return new WaitForSeconds (sec);		
	}

	/// <summary>
	/// Reuses an open window, so sequences that call this repeatedly keep a single instance
	/// parented at this object's local origin.
	/// </summary>
	private IEnumerator CmdWindowOpen() {
		if (messageObject != null)
			yield break;

		{		
			GameObject go = GameObject.Instantiate (messagePrefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			messageObject = go.GetComponent<TutorialWindow>();
		}
		yield break;
	}

	/// <summary>
	/// Does nothing when no window is open.
	/// </summary>
	private IEnumerator CmdWindowClose() {
		if (messageObject == null)
			yield break;
		GameObject.Destroy (messageObject.gameObject);
		messageObject = null;
		yield break;
	}

	/// <summary>
	/// Localizes the key and registers this object's OnMessage as the window button's callback.
	/// </summary>
	private void SetMessage(string key) {
		messageObject.SetMessage(Localization.instance.Get(key),gameObject, "OnMessage");		
	}

	/// <summary>
	/// Requires an open window. The collider is enabled only while waiting, so the text can be
	/// clicked; the coroutine blocks until OnMessage clears bMessage.
	/// </summary>
	private IEnumerator CmdMessage(string key) {
		messageObject.collider.enabled = true;
		SetMessage(key);
		bMessage = true;
		while (bMessage) {
			yield return null;
		}
		messageObject.collider.enabled = false;
		yield break;
	}

	/// <summary>
	/// Shows the text without waiting and leaves the collider disabled; the text stays until it is
	/// replaced or the window closes.
	/// </summary>
	private IEnumerator CmdMessageAsync(string key) {
		SetMessage(key);
		messageObject.collider.enabled = false;
		yield break;
	}

	private void OnMessage() {
		bMessage = false;
	}

	/// <summary>
	/// With no tutorial running every item is unlocked; otherwise only unlockItemID is.
	/// </summary>
	public static bool UnlockItem(int id) {
		if (instance == null)
			return true;
		if (unlockItemID == id)
			return true;
		return false;		
	}

	/// <summary>
	/// When unlockButtonID is None, only a query for None passes while the tutorial runs.
	/// </summary>
	public static bool UnlockButton(ButtonID id) {
		if (instance == null)
			return true;
		if (unlockButtonID == id)
			return true;
		return false;		
	}

	/// <summary>
	/// Averages local positions, for example (0,0,0) and (4,2,0) give (2,1,0). Seq002 calls this
	/// only after checking that the array is non-empty.
	/// </summary>
	Vector3 GetMapObjectCenterPosition(MapObject[] obj) {
		Vector3 v = Vector3.zero;
		for (int i = 0; i < obj.Length; ++i) {
			v += obj[i].transform.localPosition;
		}
		v.x /= obj.Length;
		v.y /= obj.Length;
		v.z /= obj.Length;
		return v;
	}

	/// <summary>
	/// Overwrites arrowObject; lrot is the Z rotation in degrees.
	/// </summary>
	private IEnumerator CmdArrowOpen (Transform parent, Vector3 lpos, int lrot) {
		arrowObject = GameObject.Instantiate (arrowPrefab) as GameObject;
		arrowObject.transform.parent = parent;
		arrowObject.transform.localScale = Vector3.one;
		arrowObject.transform.localPosition = lpos;
		arrowObject.transform.localRotation = Quaternion.Euler(0f, 0f, lrot);
		yield break;
	}
	
	private IEnumerator CmdArrowClose () {
		GameObject.Destroy (arrowObject);					
		yield break;
	}

	/// <summary>
	/// Adds one arrow as a child of each map object and moves it to the Game layer.
	/// </summary>
	private IEnumerator CmdArrowOpenEXMapObject (MapObject[] objs, Vector3 lpos) {
		arrowObjectList = new List<GameObject>();
		for (int i = 0; i < objs.Length; ++i) {				
			arrowObject = GameObject.Instantiate (arrowPrefab) as GameObject;
			arrowObject.transform.parent = objs[i].gameObject.transform;
			arrowObject.transform.localPosition = lpos;
			GameObjectUtil.SetLayerRecursively (arrowObject.transform, TalroraDirector.LayerSetting.Game);
			arrowObjectList.Add(arrowObject);
		}
		yield break;
	}

	/// <summary>
	/// Polls every frame until the market has an object for itemID, then attaches one arrow to it;
	/// it keeps waiting for as long as none exists.
	/// </summary>
	private IEnumerator CmdArrowOpenEXMarket (int itemID) {
		arrowObjectList = new List<GameObject>();
		while (true) {
			GameObject obj = Market.GetItemObjectFromID(itemID);
			if (obj != null) {
				arrowObject = GameObject.Instantiate (arrowPrefab) as GameObject;
				arrowObject.transform.parent = obj.transform;
				arrowObject.transform.localPosition = new Vector3(0f, 32, -10);
				arrowObject.transform.localScale = Vector3.one;
				
				arrowObjectList.Add(arrowObject);
				break;
			}
			yield return null;
		}
		yield break;
	}

	private IEnumerator CmdArrowCloseEX () {
		if (arrowObjectList == null)
			yield break;
		foreach (GameObject go in arrowObjectList.ToArray()) {
			GameObject.Destroy (go);			
		}
		yield break;
	}

	private IEnumerator CmdWaitScene (SceneID id) {
		while (id != topScene)
			yield return null;
	}
	
	private IEnumerator CmdWaitSceneOut (SceneID id) {
		while (id == topScene)
			yield return null;
	}
	
	/// <summary>
	/// Waits until at least itemCount map objects with itemID exist.
	/// </summary>
	private IEnumerator CmdWaitItemPut (int itemID, int itemCount) {
		while (true) {
			MapObject[] obj = Map.GetMapObjectFromID(itemID);
			if (obj.Length >= itemCount)
				break;
			yield return null;
		}		
		yield break;
	}


	/// <summary>
	/// The counter is advanced locally before the request is sent; the coroutine then waits only
	/// until the request stops connecting.
	/// </summary>
	private IEnumerator NextSeq () {

		++tutorialCount;
		GameDataManager.LoginPlayer.tutorial_count = tutorialCount;

		ReqAddTutorialCount	request	= TalroraNetCommandExtension.ToRequest (TalroraNetCommand.REQ_ADD_TUTORIAL_COUNT) as ReqAddTutorialCount;
		request.Connect (null, 1000);
		while (request.IsConnecting)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Moves 10% of the remaining XY distance each frame while leaving Z unchanged. From 100 units
	/// away it moves 10, then 9, and so on, stopping once a step is under 0.01 (within 0.1 units).
	/// CameraController.bFlag is false during the move.
	/// </summary>
	private IEnumerator CmdCameraMove (Vector3 pos) {

		CameraController.bFlag = false;

		while (true) {
			Vector3 delta = (pos - camGame.cachedCamera.transform.localPosition)*0.1f;
			delta.z = 0;
			camGame.cachedCamera.transform.localPosition += delta;
			if (delta.magnitude < 0.01f)
				break;
			yield return null;
		}

		CameraController.bFlag = true;

	}


	/// <summary>
	/// Advances the counter without waiting for the request, then after one frame switches to the
	/// main quest scene.
	/// </summary>
	private IEnumerator Seq000() {

		++tutorialCount;
		GameDataManager.LoginPlayer.tutorial_count = tutorialCount;

		ReqAddTutorialCount	request	= TalroraNetCommandExtension.ToRequest (TalroraNetCommand.REQ_ADD_TUTORIAL_COUNT) as ReqAddTutorialCount;
		request.Connect (null, 1000);

		yield return null;

		{
			Hashtable opt = new Hashtable();
			opt["Path"] = "00800000";
			opt["NextScene"] = "Scene_GameMain";
			TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_MainQuest", opt);
		}
	}

	private IEnumerator Seq001() {
		yield return null;

		yield return StartCoroutine(ExitSeq());

	}

	/// <summary>
	/// Guides planting and harvesting. Each frame, st is 2 if any object is BlowFlower, else 1 if
	/// any is GrowFlower, else 0; for example [GrowFlower, BlowFlower] gives 1 and then 2. Steps 0
	/// to 4 cover sowing, 5 and 6 wait for growth, and 7 and 8 wait for bloom; the loop ends when
	/// actionFlag has the Harvest bit.
	/// </summary>
	private IEnumerator Seq002() {

		MapObject[] obj = Map.GetMapObjectFromID(1114112);
		if (obj.Length == 0)
			yield break;
		int step = 0;
		while (true) {
			if ((actionFlag & (int)ActionID.Harvest) != 0) {
				break;
			}
			int st = 0;
			for (int i = 0; i < obj.Length; ++i) {
				if (obj[i].state == MapObjectPutList.State.BlowFlower) {
					st = 2;
					break;
				}
				else if (obj[i].state == MapObjectPutList.State.GrowFlower)
					st = 1;
			}
			// Step 0 skips straight to the growth or bloom prompt when flowers already exist.
			switch (step) {
			case 0:
				if (st == 1) {
					step = 5;
				}
				else if (st == 2) {
					step = 7;
				}
				else {
					yield return StartCoroutine(CmdWindowOpen());
					yield return StartCoroutine(CmdMessage("TUTORIAL_000"));
					yield return StartCoroutine(CmdMessageAsync("TUTORIAL_001"));
					yield return StartCoroutine(CmdCameraMove (GetMapObjectCenterPosition (obj)));
					++step;
				}
				break;
			case 1:
				unlockButtonID = ButtonID.MapWaitFlower;
				unlockItemID = 1114112;
				yield return StartCoroutine(CmdArrowOpenEXMapObject (obj, new Vector3 (0f, 0f, -1f)));
				++step;
				break;
			case 2:
				if (topScene != SceneID.SubWindowSowing)
					break;
				// Once the sowing window is on top, the map prompt and arrows are removed.
				yield return StartCoroutine(CmdWindowClose ());
				yield return StartCoroutine(CmdArrowCloseEX());
				++step;
				break;
			case 3:
				unlockButtonID = ButtonID.None;
				unlockItemID = (2 << 20);
				// If the item object is not found yet, step stays 3 and is retried next frame.
				while (SubWindow.instance == null)
					yield return null;
				GameObject tmp = ((SubWindowSowing)SubWindow.instance).GetItemObjectFromID(unlockItemID);
				if (tmp == null)
					break;
				yield return StartCoroutine(CmdArrowOpen(tmp.transform, new Vector3(-140, -50, -2),90));
				++step;
				break;
			case 4:
				if (topScene != SceneID.Main)
					break;
				yield return StartCoroutine(CmdArrowClose());
				++step;
				break;
			case 5:
				yield return StartCoroutine(CmdWindowOpen());
				yield return StartCoroutine(CmdMessageAsync("TUTORIAL_006"));
				++step;
				break;
			case 6:
				// With no flowers (0) it restarts from step 0, while growing (1) it keeps waiting,
				// and in bloom (2) it moves to the bloom prompt.
				if (st == 0)
					step = 0;
				else if (st == 1)
					break;
				else
					++step;
				break;
			case 7:
				yield return StartCoroutine(CmdWindowOpen());
				yield return StartCoroutine(CmdMessageAsync("TUTORIAL_007"));
				unlockButtonID = ButtonID.MapBlowFlower;
				++step;
				break;
			case 8:
				// Stays here until the Harvest flag ends the loop, or restarts at step 0 if the
				// flowers are gone.
				if (st == 0)
					step = 0;
				else {
				}
				break;
			}
			yield return null;
		}

		yield return StartCoroutine(ExitSeq());
		while (true) {
			yield return null;
		}
	}

	/// <summary>
	/// Guides buying the shop; the loop ends as soon as at least one shop object is on the map.
	/// </summary>
	private IEnumerator Seq003() {
		unlockItemID = shopID;
		int step = 0;
		while (true) {
			MapObject[] obj = Map.GetMapObjectFromID(unlockItemID);
			if (obj.Length >= 1)
				break;
			switch (step) {
			case 0:
				yield return StartCoroutine(CmdWindowOpen());
				yield return StartCoroutine(CmdMessageAsync("TUTORIAL_003"));
				++step;
				break;
			case 1:
				Transform t;
				Transform t2;
				t = this.transform;
				t2 = this.transform;
				GameObject bmenu = GameObject.Find("button_menu");

				// When the cockpit's market button exists, arrows go on the menu and market
				// buttons; otherwise both are placed on this object.
				if (MainMenuController.instance != null && MainMenuController.instance.cockpitGo != null)
				{
					Cockpit c = MainMenuController.instance.cockpitGo.GetComponent<Cockpit>();
					if (c != null && c.buttonMarket != null)
					{
						t = c.buttonMarket.transform;
						t2 = bmenu.transform;
					}
				}

				yield return StartCoroutine(CmdArrowOpen(t2, new Vector3(0, 70, 0), 0));
				yield return StartCoroutine(CmdArrowOpen(t, new Vector3(0, 70, 0), 0));
				unlockButtonID = ButtonID.Market;
				++step;
				break;
			case 2:
				Market.SetTab(Market.Tab.House);
				while (Market.instance == null)
					yield return null;
				// Re-centers the market on the shop every frame until the Market scene is on top.
				Market.instance.SetCenterObjectId(shopID);
				if (topScene != SceneID.Market)
					break;
				yield return StartCoroutine(CmdWindowClose());
				yield return StartCoroutine(CmdArrowClose());
				unlockButtonID = ButtonID.None;
				// Before placement starts, sets the rotate flag and moves the camera to a fixed
				// position.
				PutMenuController.bRotateFlag = 1;
				camGame.cachedCamera.transform.localPosition = new Vector3(-544, -160, 0);
				++step;
				break;
			case 3:
				unlockButtonID = ButtonID.None;
				yield return StartCoroutine(CmdArrowOpenEXMarket(unlockItemID));
				++step;
				break;
			case 4:
				if (topScene != SceneID.Market)
					break;
				++step;
				break;
			case 5:
				break;
			}
			yield return null;
		}
		yield return StartCoroutine(ExitSeq());
	}

	/// <summary>
	/// Guides starting a sale; the loop ends when any shop is in ShopSale or ShopSales state and
	/// Main is on top. Returning to Main from step 3 restarts the prompt at step 0. Leaving Dialog
	/// in step 4 returns to step 2 and re-adds the ticket-button arrow.
	/// </summary>
	private IEnumerator Seq004() {
		MapObject[] obj = Map.GetMapObjectFromID(shopID);
		if (obj.Length == 0)
			yield break;
		int step = 0;
		while (true) {
			int i;
			for (i = 0; i < obj.Length; ++i) {
				if (obj[i].state == MapObjectPutList.State.ShopSale)
					break;
				else if (obj[i].state == MapObjectPutList.State.ShopSales)
					break;
			}
			if (i < obj.Length && topScene == SceneID.Main)
				break;
			switch (step) {
			case 0:
				unlockButtonID = ButtonID.MapBuilding;
				yield return StartCoroutine(CmdWindowOpen());
				yield return StartCoroutine(CmdMessageAsync("TUTORIAL_004"));
				yield return StartCoroutine(CmdArrowOpenEXMapObject (obj, new Vector3 (0f, 0f, -1f)));
				++step;
				break;
			case 1:
				if (topScene != SceneID.SubWindowBuilding)
					break;
				yield return StartCoroutine(CmdWindowClose ());
				yield return StartCoroutine(CmdArrowCloseEX());
				++step;
				break;
			case 2:
				while (!(SubWindow.instance is SubWindowBuilding))
					yield return null;
				yield return StartCoroutine(CmdArrowOpen(((SubWindowBuilding)SubWindow.instance).ticketButton, new Vector3(0, 60, -1), 0));
				++step;
				break;
			case 3:
				if (topScene == SceneID.Main) {
					step = 0;
				}
				else if (topScene == SceneID.Dialog) {
					yield return StartCoroutine(CmdArrowClose());
					++step;
				}
				break;
			case 4:
				if (topScene != SceneID.Dialog)
					step = 2;
				else {
				}
				break;
			}
			yield return null;
		}
		// The closing messages run after ExitSeq has already advanced the counter, each waiting
		// for a click.
		yield return StartCoroutine(ExitSeq());
		yield return StartCoroutine(CmdWindowOpen());
		yield return StartCoroutine(CmdMessage("TUTORIAL_005"));
		yield return StartCoroutine(CmdMessage("TUTORIAL_008"));
		yield return StartCoroutine(CmdMessage("TUTORIAL_009"));
		yield return StartCoroutine(CmdMessage("TUTORIAL_010"));
		yield return StartCoroutine(CmdMessage("TUTORIAL_011"));
		yield return StartCoroutine(CmdWindowClose());
		yield return StartCoroutine(CmdWait(1));
	}
	
	/// <summary>
	/// Same flow as Seq004, but only the ShopSales state ends the loop.
	/// </summary>
	private IEnumerator Seq005() {
		MapObject[] obj = Map.GetMapObjectFromID(shopID);
		if (obj.Length == 0)
			yield break;
		int step = 0;
		while (true) {
			int i;
			for (i = 0; i < obj.Length; ++i) {
				if (obj[i].state == MapObjectPutList.State.ShopSales)
					break;
			}
			if (i < obj.Length && topScene == SceneID.Main)
				break;
			switch (step) {
			case 0:
				unlockButtonID = ButtonID.MapShopSale;
				yield return StartCoroutine(CmdWindowOpen());
				yield return StartCoroutine(CmdMessage("TUTORIAL_006"));
				yield return StartCoroutine(CmdWindowClose());
				yield return StartCoroutine(CmdArrowOpenEXMapObject (obj, new Vector3 (0f, 0f, -1f)));
				++step;
				break;
			case 1:
				if (topScene != SceneID.SubWindowShopSale)
					break;
				yield return StartCoroutine(CmdArrowCloseEX());
				++step;
				break;
			case 2:
				yield return StartCoroutine(CmdArrowOpen(transform, new Vector3(365, -190, 0), 0));
				++step;
				break;
			case 3:
				if (topScene == SceneID.Main) {
					step = 0;
				}
				else if (topScene == SceneID.Dialog) {
					yield return StartCoroutine(CmdArrowClose());
					++step;
				}
				break;
			case 4:
				if (topScene != SceneID.Dialog)
					step = 2;
				else {
				}
				break;
			}
			yield return null;
		}
		yield return StartCoroutine(ExitSeq());		
	}
	
	/// <summary>
	/// Waits for the ShopSales action bit, then advances and shows one more message.
	/// </summary>
	private IEnumerator Seq006() {
		MapObject[] obj = Map.GetMapObjectFromID(shopID);
		if (obj.Length == 0)
			yield break;
		int step = 0;
		while (true) {
			if ((actionFlag & (int)ActionID.ShopSales) != 0)
				break;
			switch (step) {
			case 0:
				unlockButtonID = ButtonID.MapShopSales;
				yield return StartCoroutine(CmdWindowOpen());
				yield return StartCoroutine(CmdMessage("TUTORIAL_007"));
				yield return StartCoroutine(CmdWindowClose());
				yield return StartCoroutine(CmdArrowOpenEXMapObject (obj, new Vector3 (0f, 128f, -1f)));
				++step;
				break;
			case 1:
				break;
			}
			yield return null;
		}
		yield return StartCoroutine(ExitSeq());
		yield return StartCoroutine(CmdWindowOpen());
		yield return StartCoroutine(CmdMessage("TUTORIAL_008"));
		yield return StartCoroutine(CmdWindowClose());
		yield return StartCoroutine(CmdWait (1));

	}

	/// <summary>
	/// A negative speed starts the clip at its end, so it plays backward.
	/// </summary>
	void animPlay (string objName, string anmName, float anmSpeed = 1.0f) {
		GameObject go = GameObject.Find (objName);
		go.animation[anmName].speed = anmSpeed;
		if (anmSpeed < 0)
			go.animation[anmName].time = go.animation[anmName].length;
		go.animation.Play ();	
	}
}
