/*
 * Builds a scrollable list of every reward one gacha can give, marks which ones the player already
 * holds, and shows an obtained/total count. Init must run before Start, because Start reads the
 * stored gacha id and Gacha object to fetch template rows and play history. Each template row can
 * become several list entries, one per nonzero reward kind, each made by AddItem as a
 * GachaListItem whose click opens a GachaItemWindow through MakeItemWindow. Update shows the left
 * and right arrows while content runs past the clip area. OnClickBack runs the finished callback
 * and then destroys the list.
 */
using UnityEngine;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;

public class GachaAppearList : MonoBehaviour
{
	public GameObject listItemPrefab;
	public GameObject listPanelGo;
	public GameObject itemExplanationWindowPrefab;
	public GameObject arrowLGo;
	public GameObject arrowRGo;
	public UISysFontLabel labelTitleGo;
	public UISysFontLabel labelSealGo;
	public UISysFontLabel labelItemNumGo;
	public UIGrid gridGo;

	/// <summary>
	/// Set by Init and formatted as eight hex digits for localization keys, e.g. id 26 gives
	/// "GACHA_TITLE_0000001A".
	/// </summary>
	private uint gacha_id;
	private UIDraggablePanel draggablePanel = null;
	private UIPanel panel = null;
	private Gacha gachaObj;
	private System.Action finishedCallback;
	
	public void Init(uint _gacha_id, Gacha _gachaObj, System.Action _finishedCallback)
	{
		gacha_id = _gacha_id;
		gachaObj = _gachaObj;
		finishedCallback = _finishedCallback;
	}
	
    void Start()
	{
		if (listPanelGo != null)
		{
			// Both components are cached so Update can compare the content bounds against the
			// panel's clip range each frame.
			draggablePanel = listPanelGo.GetComponent<UIDraggablePanel>();
			panel = listPanelGo.GetComponent<UIPanel>();
		}
		
		labelTitleGo.Text = Localization.instance.Get("GACHA_TITLE_"+gacha_id.ToString("X8"));
		
		{
			tm_gacha_item_list itemList = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_gacha_item_list>();
			// On either early return no entries are built and the count label is left untouched,
			// while Update still keeps both arrows in step.
			if (itemList == null)
			{
				MCDebug.Log("itemList == nullpo");
				return;
			}
			
			gacha_play_info[] playInfos = GameDataManager.GachaPlayList.GetItemsById(gacha_id);
			if (playInfos == null)
			{
				MCDebug.Log("playInfos == nullpo");
				return;
			}
			
			// Arrows start hidden, and Update re-checks them every frame.
			SetActiveIfNeeds(arrowLGo, false);
			SetActiveIfNeeds(arrowRGo, false);
			
			if (gridGo != null)
			{
				tm_gacha_item_list_list[] listData = itemList.Gets(gacha_id);
				int allItemsCount = 0;
				int getItemsCount = 0;
				for (int i = 0; i < listData.Length; i++)
				{
					// A row counts as obtained when the play list holds an entry for this gacha
					// and the row's Index, so every entry made from that row shares this flag.
					bool bGet = (GameDataManager.GachaPlayList.GetItem(gacha_id, listData[i].Index) != null);
					
					tm_gacha_item_list_list item = listData[i];
					
					// Each reward kind is tested on its own, so a row with an item and money
					// yields two entries, and both go into the totals. An item needs both an id
					// and a count above zero.
					if (item.get_item > 0 && item.get_item_count > 0)
					{
						this.AddItem(allItemsCount, item, bGet, GachaListItem.DisplayType.Item);
						allItemsCount++;
						if (bGet)
						{
							getItemsCount++;
						}
					}
					if (item.get_ticket > 0)
					{
						this.AddItem(allItemsCount, item, bGet, GachaListItem.DisplayType.Ticket);
						allItemsCount++;
						if (bGet)
						{
							getItemsCount++;
						}
					}
					if (item.get_money > 0)
					{
						this.AddItem(allItemsCount, item, bGet, GachaListItem.DisplayType.Money);
						allItemsCount++;
						if (bGet)
						{
							getItemsCount++;
						}
					}
					if (item.get_exp > 0)
					{
						this.AddItem(allItemsCount, item, bGet, GachaListItem.DisplayType.Exp);
						allItemsCount++;
						if (bGet)
						{
							getItemsCount++;
						}
					}
					if (item.get_ticket_piece > 0)
					{
						this.AddItem(allItemsCount, item, bGet, GachaListItem.DisplayType.TicketPiece);
						allItemsCount++;
						if (bGet)
						{
							getItemsCount++;
						}
					}
				}
				// Asks the UIGrid to lay out the children that were just parented to it.
				gridGo.repositionNow = true;
				
				// スクロール量制限
				if (allItemsCount < 9)
				{
					// With eight or fewer entries the horizontal drag scale is zeroed, which turns
					// off sideways scrolling and also makes Update keep both arrows hidden.
					draggablePanel.scale.x = 0.0f;
				}
				
				// Shown as obtained over total, e.g. "3/12".
				labelItemNumGo.Text = getItemsCount+"/"+allItemsCount;
			}
		}
	}
	
	/// <summary>
	/// The index only names the instance, zero padded to three digits (index 7 gives
	/// "GachaListItem_007"), so names follow creation order. The z position is reset to 0, and any
	/// UIPanel on the instance is removed so the entry is drawn under the list's own panel.
	/// </summary>
	private void AddItem(int index, tm_gacha_item_list_list item, bool bGet, GachaListItem.DisplayType displayType)
	{
		GameObject itemGo = GameObject.Instantiate(this.listItemPrefab) as GameObject;
		itemGo.name = "GachaListItem_"+index.ToString("000");
		itemGo.transform.parent = gridGo.transform;
		itemGo.transform.localPosition = new Vector3(itemGo.transform.localPosition.x, itemGo.transform.localPosition.y, 0.0f);
		if (itemGo.GetComponent<UIPanel>() != null)
		{
			MonoBehaviour.Destroy(itemGo.GetComponent<UIPanel>());
		}
		
		GachaListItem listItem = itemGo.GetComponent<GachaListItem>();
		if (listItem != null)
		{
			listItem.Init(item, bGet, gachaObj, displayType, (tm_gacha_item_list_list gachaItem) => {
				// Input is blocked before the window is made. GachaItemWindow.Start turns it back
				// on, and so does MakeItemWindow when it returns early.
				UICamera.allowInput = false;
				this.MakeItemWindow(gachaItem);
			});
		}
	}
	
	/// <summary>
	/// clipRange.x is the clip centre and clipRange.z its width, so the visible span is x ± z/2.
	/// With centre 0 and width 400 that span is -200..200, and content whose bounds start at -350
	/// turns on the left arrow.
	/// </summary>
	void Update()
	{
		if (this.panel != null && this.draggablePanel != null && this.draggablePanel.scale.x > 0.0f)
		{
			Bounds bounds = this.draggablePanel.bounds;
			Vector4 clipRange = this.panel.clipRange;
			
			SetActiveIfNeeds(arrowLGo, bounds.min.x < clipRange.x-clipRange.z/2.0f);
			SetActiveIfNeeds(arrowRGo, bounds.max.x > clipRange.x+clipRange.z/2.0f);
		}
		else
		{
			SetActiveIfNeeds(arrowLGo, false);
			SetActiveIfNeeds(arrowRGo, false);
			
		}
	}
	
	/// <summary>
	/// The callback runs before the destroy, while this object still exists.
	/// </summary>
	private void OnClickBack()
	{
		if (this.finishedCallback != null)
		{
			this.finishedCallback();
		}
		GameObject.Destroy(gameObject);
	}
	
	/// <summary>
	/// The window is parented to this list at its centre and offset to z -50.
	/// </summary>
	private void MakeItemWindow(tm_gacha_item_list_list item)
	{
		if (itemExplanationWindowPrefab == null || item == null)
		{
			UICamera.allowInput = true;
			return;
		}
		
		GameObject itemGo = GameObject.Instantiate(this.itemExplanationWindowPrefab) as GameObject;
		itemGo.transform.parent = this.transform;
		itemGo.transform.localPosition = new Vector3(0.0f, 0.0f, -50.0f);
		
		GachaItemWindow window = itemGo.GetComponent<GachaItemWindow>();
		if (window != null)
		{
			window.Init(this.gachaObj, item);
		}
	}
	
	/// <summary>
	/// Skips null objects and redundant SetActive calls. The check uses activeInHierarchy, so under
	/// an inactive parent a true flag still calls SetActive(true).
	/// </summary>
	private void SetActiveIfNeeds(GameObject go, bool flag)
	{
		if(go == null)
		{
			return;
		}
		
		if (go.activeInHierarchy == flag)
		{
			return;
		}
		go.SetActive(flag);
	}
}
