/*
 * Keeps a list of items under an NGUI draggable panel and lays them out lazily. AddItem,
 * InsertItem and RemoveItem set a dirty flag, and LateUpdate rebuilds at most once per frame. The
 * rebuild reparents each item, gives it an OnClickDelegate carrying its index so clicks reach
 * selectDelegate, and requests a grid reposition. Every frame, the edge arrows are shown when
 * content extends past the panel clip area.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/UI/ScrollViewController"), RequireComponent(typeof(UIDraggablePanel))]
public class ScrollViewController : MonoBehaviour {

	public	 delegate void OnSelect (int index);
	
	public GameObject	arrowLeft;
	public GameObject	arrowRight;
	public GameObject	arrowUp;
	public GameObject	arrowDown;
	
	public	OnSelect	selectDelegate;
	
	private List<GameObject> list;
	private bool bDirty;
	private UIDraggablePanel draggablePanel;
	private UIPanel	panel;
	private UIGrid grid;
	private bool bReposition;
	
	public int ItemCount {
		get {
			return list.Count;
		}
	}	
	
	// Use this for initialization
	void Awake () {
		list = new List<GameObject> ();
		bDirty = false;
		draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		panel = NGUITools.FindInParents<UIPanel>(gameObject);
		grid = GetComponentInChildren<UIGrid>();
	}
	
	// Use this for initialization
	void Start () {	
		// Children present at Start become the initial items, in hierarchy order.
		for (int i = 0; i < transform.childCount; ++i) {
			Transform child = transform.GetChild(i);
			list.Add (child.gameObject);
			bDirty = true;
		}
		SetActiveIfNeeds(arrowLeft, false);
		SetActiveIfNeeds(arrowRight, false);
		SetActiveIfNeeds(arrowUp, false);
		SetActiveIfNeeds(arrowDown, false);
	}
	
	void LateUpdate () {
		if (bDirty) {
			UpdateList ();
		}
		UpdateArrow ();
	}
	
	/// <summary>
	/// Indices are reassigned on each rebuild, so after the first item is removed the former second
	/// item reports index 0. Any UIPanel on an item is destroyed.
	/// </summary>
	public void UpdateList () {
		bDirty = false;
		UIDraggablePanel	scrollView = GetComponent<UIDraggablePanel>();
		
		for (int i = 0, num = list.Count; i < num; ++i) {
			GameObject go = list[i];
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			
			OnClickDelegate onClickDelegate = go.GetComponentInChildren<OnClickDelegate>();
			if (onClickDelegate == null) {
				onClickDelegate = go.AddComponent<OnClickDelegate>();
			}
			onClickDelegate.delegateFunction = click;
			onClickDelegate.Tag = i;
			
			UIDragPanelContents draggablePanelContents = go.GetComponentInChildren<UIDragPanelContents>();
			if (draggablePanelContents == null) {
				draggablePanelContents = go.AddComponent<UIDragPanelContents>();
			}
			draggablePanelContents.draggablePanel = scrollView;
			
			UIPanel	panel = go.GetComponent<UIPanel>();
			if (panel != null) {
				Destroy (panel);
			}
		}
		
		UIGrid	grid = GetComponentInChildren<UIGrid>();
		if (grid == null) {
			grid = gameObject.AddComponent<UIGrid>();
		}
		
		grid.repositionNow = true;
		
		// Resets the scroll position only when SetRePosition was called since the last rebuild.
		if (bReposition) {
			bReposition = false;
			GetComponent<UIDraggablePanel>().ResetPosition();
		}
	}
	
	/// <summary>
	/// The clip range holds the center in x,y and the size in z,w. With center 0 and width 400 the
	/// edges are ±200, so content bounds min −250 shows the left arrow. A non-positive scale on the
	/// grid's axis returns early and leaves the arrows as they were.
	/// </summary>
	void	UpdateArrow() {
		if (grid == null || panel == null || draggablePanel == null)
			return;
		Bounds b = draggablePanel.bounds;
		Vector4	cr = panel.clipRange;
		if (grid.arrangement == UIGrid.Arrangement.Horizontal) {
			if (draggablePanel.scale.x <= 0)
				return;
			SetActiveIfNeeds(arrowLeft,	b.min.x  < cr.x-cr.z/2);
			SetActiveIfNeeds(arrowRight,b.max.x  > cr.x+cr.z/2);		
		}
		else if (grid.arrangement == UIGrid.Arrangement.Vertical) {
			if (draggablePanel.scale.y <= 0)
				return;
			SetActiveIfNeeds(arrowUp,	b.max.y  > cr.y+cr.w/2);
			SetActiveIfNeeds(arrowDown,	b.min.y  < cr.y-cr.w/2);
		}
	}
	/// <summary>
	/// Skips SetActive when the state already matches.
	/// </summary>
	void SetActiveIfNeeds (GameObject go, bool flag) {
		if (go == null)
			return;		
		if (go.activeSelf == flag)
			return;
		go.SetActive(flag);
	}
	public void	AddItem(GameObject obj) {
		list.Add (obj);
		bDirty = true;
	}
	
	public	void	InsertItem(int index, GameObject obj) {
		list.Insert (index, obj);
		bDirty = true;
	}
	
	public void RemoveItem(GameObject obj) {
		list.Remove (obj);
		// Deactivated immediately because Destroy takes effect only at the end of the frame.
		obj.SetActive (false);
		Destroy (obj);
		bDirty = true;
	}
	/// <summary>
	/// Destroys every current child, including any not in the list, and does not mark the list
	/// dirty.
	/// </summary>
	public void RemoveAllItem() {
		list.Clear ();
		for (int i = 0; i < transform.childCount; ++i) {
			GameObject	go = transform.GetChild(i).gameObject;
			go.SetActive (false);
			// Destroy is deferred, so childCount stays constant and indexing over it reaches every
			// child.
			Destroy (go);
		}
	}
	
	public void ResetPosition() {
		GetComponent<UIDraggablePanel>().ResetPosition();
	}
	
	public void	SetRePosition() {
		bReposition = true;
	}
	
	void	click(int index, GameObject obj) {
		if (selectDelegate != null) {
			selectDelegate(index);
		}
	}
}
