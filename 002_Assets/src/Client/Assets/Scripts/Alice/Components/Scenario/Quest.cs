/*
 * Drives the quest list screen. On start it fades in and records the list panel's rest position.
 * It then builds the list, blocks input until the entry animation stops, and loads a thumbnail
 * atlas in the background that row components poll for. The list is rebuilt from
 * GameDataManager.QuestList.Displays() whenever a tab handler or Done runs, filtered by the static
 * SelectTab. Each row gets this component as its owner; Done applies ticket, money and exp rewards
 * locally and sends a clear request. A level-up event disables the buttons and pushes the level-up
 * scene after half a second.
 */
using UnityEngine;
using System.Collections;
using System;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;


public class Quest : MonoBehaviour
{

	/// <summary>
	/// Set only when the atlas bundle loads without error. Until then it is null, and rows waiting
	/// for it keep polling every frame.
	/// </summary>
	public UIAtlas ItemThumbnailAtlas { get; private set; }

	public GameObject questListItemProPrefab;
	public GameObject questListItemNormalPrefab;
	
	public ScrollViewController scrollView;
	public BoxCollider buttonBackCollider;

	public Animation questInAnimation;

	public GameObject questExpPrefab;

	public UISysFontLabel questCountLabel;
	public UISysFontLabel questCountLabel2;

	public UISprite tAllback;
	public UISprite tNormalback;
	public UISprite tEventback;
	public UISprite tProback;

	public UISysFontLabel hintLabel;
	public enum Tab
	{
        All,
        Events,
        Pro,
        Normal,
	}
	/// <summary>
	/// Because this is static, the last chosen tab is kept when the screen is opened again.
	/// InitList reads it to filter rows, and TabDepth reads it to highlight the tab.
	/// </summary>
	private static  Tab SelectTab = Quest.Tab.All;

	void Start ()
	{
		questCountLabel.Text = Localization.instance.Get("QUEST_012");
		// Must run before InitList so that ResetPosition has a captured position and clip range to
		// restore.
		ResetPositionInit ();
		hintLabel.Text =Localization.instance.Get("QUEST_014");
		
		if (Fade.SharedInstance != null) {
			Fade.SharedInstance.In (.2f);
		}
		
		// Subscribes to a static event. OnDestroy removes the handler so that a destroyed screen
		// is not called back.
		GameDataManager.LevelupDelegate += this.OnLevelup;
		this.buttonBackCollider.enabled = true;
		InitList ();

		// InitList has just set allowInput to true, so this line must come after it. Input then
		// stays off until WaitQuestIn sees the entry animation finish.
		UICamera.allowInput = false;
		StartCoroutine (WaitQuestIn ());

		// サムネ・アトラスを読み込む
		TalroraApp.SharedInstance.MapAssetManager.Load("Thm_Building_Atlas" + ClientDefine.AssetBundleExtension, (bundle, isError) => {
			if (isError || bundle == null) {
				return;
			}
			// Keeps the UIAtlas component of the instantiated prefab. If the prefab has none,
			// ItemThumbnailAtlas remains null.
			GameObject go = GameObject.Instantiate(bundle) as GameObject;
			ItemThumbnailAtlas = go.GetComponent<UIAtlas> ();
		});
	}
	
	IEnumerator WaitQuestIn ()
	{
		// A missing animation ends the wait at once and re-enables input in the same frame.
		while (questInAnimation != null && questInAnimation.isPlaying)
				yield return null;
		UICamera.allowInput = true;
	}

	void OnDestroy ()
	{
		SaveDataManager.Save ();
		GameDataManager.LevelupDelegate -= this.OnLevelup;
	}

	void OnClickBack ()
	{
		UICamera.allowInput = false;

		// When MainQuest.IsShow() is true, control passes to MainQuest.Go with this scene's name.
		// Otherwise the screen fades out over 0.5 seconds and then loads the main scene. Input
		// stays disabled on both paths.
		if(MainQuest.IsShow ()){
			MainQuest.Go("Scene_Quest");
		}
		else{
			Fade.SharedInstance.Out (0.5f, delegate() {
				TalroraApp.SharedInstance.SceneManager.GoToScene ("Scene_GameMain", null);
			});
		}
	}
	
	/// <summary>
	/// Captured once per Start by ResetPositionInit and reapplied after every list rebuild.
	/// </summary>
	static Vector3 resetLocalPosition;
	static Vector4 resetClipRange;

	/// <summary>
	/// Example: Displays returns 5 quests and the Events tab matches 2 of them. Two rows are
	/// created, named QuestListITem0 and QuestListITem1, while the total label shows 5, because
	/// numall counts every displayed quest regardless of the tab.
	/// </summary>
	private void InitList ()
	{
		scrollView.RemoveAllItem ();

		GameObject item;
		QuestListItem question;
		
		quest_info[] displays = GameDataManager.QuestList.Displays ();

		int num = 0;
		int numall = 0;

		TabDepth (SelectTab);

		foreach(quest_info d in displays){

			numall++;

			// The All tab shows every quest. A template that selectTab maps to All, because no
			// rule matched, appears only under the All tab.
			if(SelectTab == Quest.Tab.All || SelectTab == selectTab(d.TemplateData)){

				if(d.TemplateData.IsType(default(ServerDefine)) == true){
					item = UnityEngine.Object.Instantiate(questListItemProPrefab) as GameObject;
				}else{
					item = UnityEngine.Object.Instantiate(questListItemNormalPrefab) as GameObject;
				}

				
				item.name = "QuestListITem" + num;
				
				question = item.GetComponent<QuestListItem>();
				// A prefab without QuestListItem is still added to the scroll view, but it is not
				// initialized.
				if( question != null ) question.Init(d, this);

				scrollView.AddItem(item);
				num++;
			}

		}

		// Restores the panel offset and clip range recorded in Start and removes any SpringPanel.
		// The rebuilt list therefore starts from that position instead of carrying on an earlier
		// scroll motion.
		ResetPosition ();


		UICamera.allowInput = true;
		displays = null;
		System.GC.Collect ();

		questCountLabel2.Text = numall.ToString();
		
	}
	
	void OnLevelup ()
	{
		UICamera.allowInput = false;
		StartCoroutine (LvupWait ());
	}
	
	IEnumerator LvupWait ()
	{
		// The back collider and every row button are disabled so nothing can be tapped during the
		// delay or the scene push. This coroutine does not re-enable them.
		this.buttonBackCollider.enabled = false;
		UIButtonMessage[] buttons = scrollView.GetComponentsInChildren<UIButtonMessage> ();
		foreach (UIButtonMessage b in buttons) {
			b.enabled = false;
		}

		yield return new WaitForSeconds (.5f);
		
		var req = TalroraNetCommand.REQ_LVUP_TOWN.ToRequest() as ReqLvupTown;
		// Server Unix time is truncated to uint for the request.
		req.time = (uint)MCSystem.GetUnixTimeServerTime ();
		req.Connect (null);
		
		TalroraApp.SharedInstance.SceneManager.PushScene ("Scene_Levelup", null);
	}
	
	/// <summary>
	/// Order matters here. The quest is marked done locally and the list is rebuilt before the
	/// clear request is sent. Rewards are added only when TemplateData is present, but the request
	/// is sent either way.
	/// </summary>
	public void Done (quest_info info)
	{
		GameDataManager.QuestList.Done((int)info.quest_id);
		InitList ();
		var req = TalroraNetCommand.REQ_QUEST_CLEAR.ToRequest() as ReqQuestClear;
		req.quest_id = info.quest_id;
		req.time = (uint)MCSystem.GetUnixTimeServerTime ();
		req.Connect (null);

		if (info.TemplateData != null) {

			if(info.TemplateData.get_ticket > 0) {
				GameDataManager.AddTicket(info.TemplateData.get_ticket);
			}

			if(info.TemplateData.get_money > 0) {
				GameDataManager.AddMoney(info.TemplateData.get_money);
			}

			if(info.TemplateData.get_exp > 0) {
				GameDataManager.AddTownExp((uint)info.TemplateData.get_exp);
			}

		}
	}

	/// <summary>
	/// Each tab handler logs an analytics event only when GoogleAnalytics exists and
	/// TutorialCompletion.PlayFlag() is false. It then sets SelectTab and rebuilds the list.
	/// </summary>
	private void SelectQuestEvent(){

		if((bool)GoogleAnalytics.instance 
		   && !TutorialCompletion.PlayFlag()){
			GoogleAnalytics.instance.LogEvent ("Quest","tap_event_quest");
		}
        SelectTab = Quest.Tab.Events;
		Debug.Log ("ClickQuestEvents");
		InitList ();
	}

	private void SelectQuestPro(){

		if((bool)GoogleAnalytics.instance 
		   && !TutorialCompletion.PlayFlag()){
			GoogleAnalytics.instance.LogEvent ("Quest","tap_produce_quest");
		}
        SelectTab = Quest.Tab.Pro;
		Debug.Log ("ClickQuestPro");
		InitList ();
	}
	private void SelectQuestNormal(){

		if((bool)GoogleAnalytics.instance 
		   && !TutorialCompletion.PlayFlag()){
			GoogleAnalytics.instance.LogEvent ("Quest","tap_normal_quest");
		}
        SelectTab = Quest.Tab.Normal;
		Debug.Log ("ClickQuestNormal");
		InitList ();
	}

	private void SelectQuestAll(){

		if((bool)GoogleAnalytics.instance 
		   && !TutorialCompletion.PlayFlag()){
			GoogleAnalytics.instance.LogEvent ("Quest","tap_all_quest");
		}
        SelectTab = Quest.Tab.All;
		Debug.Log ("ClickQuestAll");
		InitList ();
	}
	/// <summary>
	/// Examples: text_type 210 gives Events whatever the quest_type. text_type 50 gives Pro with
	/// quest_type 0, Normal with quest_type 1, and All with quest_type 2.
	/// </summary>
	public Tab selectTab(tm_quest_list_list tm_Type){

		if(tm_Type.text_type >= 200){
			return Quest.Tab.Events;
		}else if(tm_Type.quest_type == 0 && tm_Type.text_type < 200){
			return Quest.Tab.Pro;
		}
        else if (tm_Type.quest_type == 1 && tm_Type.text_type < 200)
        {
            return Quest.Tab.Normal;
        }else {
            return Quest.Tab.All;
		}

	}


	private void ResetPositionInit(){
		// The panel is looked up by the object name "Listitem". If no object has that name,
		// accessing transform throws.
		resetLocalPosition = GameObject.Find("Listitem").transform.localPosition;
		resetClipRange = GameObject.Find("Listitem").GetComponent<UIPanel>().clipRange;
	}



	private void ResetPosition(){

		

		GameObject.Find("Listitem").transform.localPosition = resetLocalPosition;
		GameObject.Find("Listitem").GetComponent<UIPanel>().clipRange = resetClipRange;

		SpringPanel sp = GameObject.Find("Listitem").GetComponent<SpringPanel>();
		if(sp != null){
			Destroy(sp);
		}
	}

	private void TabDepth(Tab selectTab){


		// The selected tab is drawn at depth 11, above the unselected tabs at depth 5. The "_B"
		// sprite marks the selected tab and "_A" the others. The sprite is set both on the
		// button's normalSprite and on the back sprite, so a button state reset keeps the same
		// look.
		int all = 11;
		int back = 5;


		tAllback.depth = (selectTab == Quest.Tab.All) ? all : back;
		UIImageButton ta = GameObject.Find("Quest_All_Tab").GetComponent<UIImageButton>();
		ta.normalSprite = (selectTab == Quest.Tab.All) ? "tab_all_B" : "tab_all_A";
		tAllback.spriteName = (selectTab == Quest.Tab.All) ? "tab_all_B" : "tab_all_A";
        
		tNormalback.depth = (selectTab == Quest.Tab.Normal) ? all : back;
		UIImageButton tn = GameObject.Find("Quest_Normal_Tab").GetComponent<UIImageButton>();
        tn.normalSprite = (selectTab == Quest.Tab.Normal) ? "tab_naormal_B" : "tab_naormal_A";
        tNormalback.spriteName = (selectTab == Quest.Tab.Normal) ? "tab_naormal_B" : "tab_naormal_A";

		tEventback.depth = (selectTab == Quest.Tab.Events) ? all : back;
		UIImageButton te = GameObject.Find("Quest_Event_Tab").GetComponent<UIImageButton>();
		te.normalSprite = (selectTab == Quest.Tab.Events) ? "tab_event_B" : "tab_event_A";
        tEventback.spriteName = (selectTab == Quest.Tab.Events) ? "tab_event_B" : "tab_event_A";

		tProback.depth = (selectTab == Quest.Tab.Pro) ? all : back;
		UIImageButton tp = GameObject.Find("Quest_Pro_Tab").GetComponent<UIImageButton>();
		tp.normalSprite = (selectTab == Quest.Tab.Pro) ? "tab_produce_B" : "tab_produce_A";
        tProback.spriteName = (selectTab == Quest.Tab.Pro) ? "tab_produce_B" : "tab_produce_A";


	}
}
