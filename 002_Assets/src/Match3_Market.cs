/*
 * Builds the market: Init supplies template ids, and Start looks each up for the current minigame,
 * sorts the found entries by view priority and adds one card per entry to the grid. A full-screen
 * collider blocks touches beneath. Each frame Update shows a scroll arrow only on a side where the
 * list extends past the clipped view. Init must run before Start.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using Talrora;
using Talrora.Net;

public class Match3_Market : MonoBehaviour 
{
	public GameObject cardPrefab = null;
	public UIGrid grid = null;
	public UIPanel listPanel = null;
	public GameObject goArrowLeft = null;
	public GameObject goArrowRight = null;
	
	private uint[] display_ids = null;
	private List<GameObject> goItems = null;
	
	private UIDraggablePanel draggablePanel = null;

	public void Init(uint[] template_ids)
	{
		this.display_ids = template_ids;
	}
	
	private void Awake()
	{
		BoxCollider coll = this.gameObject.AddComponent<BoxCollider>();
		coll.size = new Vector3(MCCameraResizer2D.ScreenSize.x, MCCameraResizer2D.ScreenSize.y, 0f);
	}
	
	private void Start()
	{
		tm_minigame_shop_list templates = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_minigame_shop_list>();
		if (templates == null) {
			return ;
		}
		
		List<tm_minigame_shop_list_list> list = new List<tm_minigame_shop_list_list>();
		
		foreach (uint id in this.display_ids) {
			// Ids with no entry for this minigame are skipped, so there can be fewer cards than
			// ids.
			tm_minigame_shop_list_list work = templates.Get((int)Match3.GameData.MinigameId, (int)id);
			if (work == null) {
				continue;
			}
			
			list.Add(work);
		}
		list = list.OrderBy(p => p.view_priority).ToList();
		
		this.goItems = new List<GameObject>();
		
		foreach (tm_minigame_shop_list_list work in list) {
			GameObject goCard = UnityEngine.Object.Instantiate(this.cardPrefab) as GameObject;
			
			var panel = goCard.GetComponentInChildren<UIPanel>();
			if (panel != null) {
				// Any UIPanel inside the card is removed, leaving it under the list's panel.
				Destroy(panel);
			}
			
			goCard.transform.parent = this.grid.transform;
			goCard.transform.localPosition = Vector3.zero;
			
			Match3_MarketItem comp = goCard.GetComponent<Match3_MarketItem>();
			if (comp != null) {
				comp.Init(work);
			}
			
			this.goItems.Add(goCard);
		}
		
		this.SetActiveObjIfNeeded(this.goArrowLeft, false);
		this.SetActiveObjIfNeeded(this.goArrowRight, false);
		
		if (this.listPanel != null) {
			this.draggablePanel = this.listPanel.gameObject.GetComponent<UIDraggablePanel>();
		}
		
		// Asks the grid to lay out the new cards on its next update.
		this.grid.repositionNow = true;
		
		UICamera.allowInput = true;
	}

	private void Update()
	{
		if (this.draggablePanel == null || this.listPanel == null) {
			return ;
		}

		Vector4 clipRange = this.listPanel.clipRange;
		// clipRange holds centre x and width in x and z, so the view spans x ± z/2; with centre 0
		// and width 600 the left arrow shows once content starts left of -300.
		this.SetActiveObjIfNeeded(this.goArrowLeft, this.draggablePanel.bounds.min.x < clipRange.x - clipRange.z / 2f);
		this.SetActiveObjIfNeeded(this.goArrowRight, this.draggablePanel.bounds.max.x > clipRange.x + clipRange.z / 2f);
	}
	
	private void OnClickBack()
	{
		UnityEngine.Object.Destroy(this.gameObject);
	}
	
	private void SetActiveObjIfNeeded(GameObject go, bool flag)
    {
		if(go == null) {
			return;
		}
		
        go.SetActive(flag);
    }
}
