/*
 * Runs the placement menu that lets the player position one map object on the grid and then buy
 * it, move it, receive it as a present, take it out of the warehouse, store it or remove it. One
 * of the static Set* methods must run before the component's Start, because Start reads the mode,
 * template id, put-list entry and present info that those methods leave in static fields. Start
 * builds the footprint tiles, the button row and the preview model. LateUpdate then drives
 * dragging through TouchProc, snaps the preview and footprint to the grid, and keeps the buttons
 * on screen. The click handlers send the matching network request, update the local map and tear
 * the menu down through Destroy.
 */
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;
using System;
using System.Collections;
using UnityEngine;

public class PutMenuController : MonoBehaviour
{
	/// <summary>
	/// Chooses what OnClickDecide does when the player confirms, and which buttons Start creates.
	/// </summary>
	public enum Mode
	{
		ShopObject,
		MoveObject,
		PresentObject,
		WarehouseObject
	}

	/// <summary>
	/// Static, so it outlives each menu instance; it is written only by the Set* methods.
	/// </summary>
	public static PutMenuController.Mode editMode;

	public GameObject decidePrefab;

	public GameObject cancelPrefab;

	public GameObject removePrefab;

	public GameObject rotatePrefab;

	public GameObject airshipPrefab;

	public GameObject warehousePrefab;

	public GameObject gridPrefab;

	public GameObject removeWindowPrefab;

	public Transform transAnchorTopRight;

	private GameObject buttonObject;

	private GameObject removeWindowObject;

	public MapObjectInfo.Item itemInfo;

	public GameObject itemModel;

	/// <summary>
	/// Top-left grid cell of the footprint being placed. It is shared statically with ItemIndex and
	/// rewritten every time a drag or rotation snaps.
	/// </summary>
	public static Map.Grid itemGrid;

	/// <summary>
	/// Unsnapped world position of the footprint. Drag deltas build up here, so motions smaller
	/// than one cell are not lost between frames.
	/// </summary>
	public Vector3 itemPos;

	/// <summary>
	/// World offset from the footprint's grid origin to its visual centre, recomputed by
	/// ResetRotate whenever the footprint turns.
	/// </summary>
	public Vector3 itemOffset;

	/// <summary>
	/// Half-extents used to keep the button row on screen: x is 55 per button and y is 55.
	/// </summary>
	public Vector3 buttonsSize;

	public static bool bMoveFlag = false;

	/// <summary>
	/// Holds 0 or 1. It is static, so a rotation chosen in one session carries into the next unless
	/// Start resets it for an item whose way_type is 0.
	/// </summary>
	public static int bRotateFlag;

	private static int itemID;

	private static MapObjectPutList.Item itemList;

	/// <summary>
	/// The existing map object being moved. It is null in every mode other than MoveObject and when
	/// no object exists at the listed index.
	/// </summary>
	private static MapObject mapObject;

	private static present_info presentInfo;

	private Camera camGame;

	private Camera camMenu;

	private int gridSizeW;

	private int gridSizeH;

	private GameObject[] gridModel;

	/// <summary>
	/// Set while a single touch is in progress, so the hit test in TouchProc runs only on the first
	/// frame of that touch.
	/// </summary>
	public bool bPress = false;

	/// <summary>
	/// Stops TouchProc while a dialog or world selector is open over the menu.
	/// </summary>
	public bool bTouchDisable = false;

	public Vector2 touchPosOld;

	/// <summary>
	/// Shop entry point; it clears the put-list entry and present info so that Start does not read
	/// stale values from an earlier session.
	/// </summary>
	public static void SetPutItemID(int itemID)
	{
		PutMenuController.editMode = PutMenuController.Mode.ShopObject;
		PutMenuController.itemID = itemID;
		PutMenuController.itemList = null;
		PutMenuController.presentInfo = null;
	}

	/// <summary>
	/// Move entry point; the template id is taken from the existing put-list entry, which Start
	/// later uses to look up the live map object.
	/// </summary>
	public static void SetMoveMapObject(MapObjectPutList.Item itemList)
	{
		PutMenuController.editMode = PutMenuController.Mode.MoveObject;
		PutMenuController.itemID = itemList.templateId;
		PutMenuController.itemList = itemList;
		PutMenuController.presentInfo = null;
	}

	/// <summary>
	/// Present entry point; the present info is kept so PutPresent can send its item index and then
	/// log and remove it.
	/// </summary>
	public static void SetPresentGetItemID(present_info info)
	{
		PutMenuController.editMode = PutMenuController.Mode.PresentObject;
		PutMenuController.itemID = (int)info.get_item_template_id;
		PutMenuController.itemList = null;
		PutMenuController.presentInfo = info;
	}

	public static void SetStoregeBoxItemID(int itemID)
	{
		PutMenuController.editMode = PutMenuController.Mode.WarehouseObject;
		PutMenuController.itemID = itemID;
		PutMenuController.itemList = null;
		PutMenuController.presentInfo = null;
	}

	/// <summary>
	/// Order matters here. The rotation must be settled before ResetRotate sizes the footprint, and
	/// the footprint must be known before the grid tiles and buttons are laid out.
	/// </summary>
	private void Start()
	{
		// Picks the camera that renders layer 9 for map coordinates and the camera that renders
		// layer 0 for the menu.
		this.camGame = UICamera.FindCameraForLayer(9).cachedCamera;
		this.camMenu = UICamera.FindCameraForLayer(0).cachedCamera;
		this.itemInfo = MapObjectInfo.GetItemFromID(PutMenuController.itemID);
		if (this.itemInfo.way_type == 0)
		{
			PutMenuController.bRotateFlag = 0;
		}
		if (PutMenuController.editMode == PutMenuController.Mode.MoveObject)
		{
			PutMenuController.mapObject = Map.GetMapObjectFromIndex(PutMenuController.itemList.itemIndex);
		}
		else
		{
			PutMenuController.mapObject = null;
		}
		// A moved object keeps its own cell and rotation. A new object instead starts under the
		// camera centre, shifted by the footprint offset so that its centre, rather than its
		// corner, lands there.
		if (PutMenuController.mapObject != null)
		{
			PutMenuController.itemGrid = PutMenuController.mapObject.mapGrid;
			PutMenuController.bRotateFlag = PutMenuController.mapObject.rotate;
			this.ResetRotate();
		}
		else
		{
			this.ResetRotate();
			Map.WorldToGrid(this.camGame.transform.localPosition - this.itemOffset, out PutMenuController.itemGrid);
		}
		this.itemPos = Map.GridToWorld(PutMenuController.itemGrid, false);
		// One tile per footprint cell. Width times height is the same either way round, so
		// rotating later never needs the array resized.
		this.gridModel = new GameObject[this.itemInfo.GridWidth * this.itemInfo.GridHeight];
		for (int i = 0; i < this.gridModel.Length; i++)
		{
			this.gridModel[i] = (UnityEngine.Object.Instantiate(this.gridPrefab) as GameObject);
			GameObjectUtil.SetLayerRecursively(this.gridModel[i].transform, TalroraDirector.LayerSetting.Game);
			this.gridModel[i].transform.parent = Map.GetRoot().transform;
		}
		// Button bits: 1 is decide and 8 is cancel, which are always present. 2 is rotate, 4 is
		// remove and 16 is warehouse, each added below along with the count.
		int buttonFlags = 9;
		int buttonCount = 2;
		if (this.itemInfo.way_type != 0)
		{
			buttonFlags |= 2;
			buttonCount++;
		}
		if (PutMenuController.mapObject != null)
		{
			// Remove is offered only for an existing object whose state is none of the four
			// listed, and only if the item can be sold.
			if (PutMenuController.mapObject.state != MapObjectPutList.State.Building)
			{
				if (PutMenuController.mapObject.state != MapObjectPutList.State.BuildCompletion)
				{
					if (PutMenuController.mapObject.state != MapObjectPutList.State.GrowFlower)
					{
						if (PutMenuController.mapObject.state != MapObjectPutList.State.BlowFlower)
						{
							if (this.itemInfo.sell_flag != 0)
							{
								buttonFlags |= 4;
								buttonCount++;
							}
						}
					}
				}
			}
		}
		// The warehouse button needs MoveObject mode, an item whose back_flag is not 1, and a
		// put-list state other than 1.
		if (PutMenuController.editMode == PutMenuController.Mode.MoveObject)
		{
			if (this.itemInfo.back_flag != 1)
			{
				if (PutMenuController.itemList.state != 1)
				{
					buttonFlags |= 16;
					buttonCount++;
				}
			}
		}
		this.buttonObject = new GameObject();
		this.buttonObject.name = "button";
		this.buttonObject.transform.parent = base.gameObject.transform;
		this.buttonObject.transform.localPosition = new Vector3(0f, 64f, 0f);
		// Example with three buttons: the width is 165, the first x is -110, and each later button
		// steps by 110, giving -110, 0 and 110, centred on zero.
		this.buttonsSize.x = (float)(55 * buttonCount);
		this.buttonsSize.y = 55f;
		int buttonX = -55 * (buttonCount - 1);
		// Buttons are placed in the order decide, rotate, cancel, warehouse, remove. The bits only
		// choose which of them appear.
		if ((buttonFlags & 1) != 0)
		{
			GameObject button = this.CreateButton(this.buttonObject.transform, this.decidePrefab, new Vector3((float)buttonX, 0f, 0f));
			buttonX += 110;
			UIClickEvent clickEvent = button.GetComponent<UIClickEvent>();
			clickEvent.target = base.gameObject;
			clickEvent.functionName = "OnClickDecide";
		}
		if ((buttonFlags & 2) != 0)
		{
			GameObject button = this.CreateButton(this.buttonObject.transform, this.rotatePrefab, new Vector3((float)buttonX, 0f, 0f));
			buttonX += 110;
			UIClickEvent clickEvent = button.GetComponent<UIClickEvent>();
			clickEvent.target = base.gameObject;
			clickEvent.functionName = "OnClickRotate";
		}
		if ((buttonFlags & 8) != 0)
		{
			GameObject button = this.CreateButton(this.buttonObject.transform, this.cancelPrefab, new Vector3((float)buttonX, 0f, 0f));
			buttonX += 110;
			UIClickEvent clickEvent = button.GetComponent<UIClickEvent>();
			clickEvent.target = base.gameObject;
			clickEvent.functionName = "OnClickCancel";
		}
		if ((buttonFlags & 16) != 0)
		{
			GameObject button = this.CreateButton(this.buttonObject.transform, this.warehousePrefab, new Vector3((float)buttonX, 0f, 0f));
			buttonX += 110;
			UIClickEvent clickEvent = button.GetComponent<UIClickEvent>();
			clickEvent.target = base.gameObject;
			clickEvent.functionName = "OnClickWarehouse";
		}
		if ((buttonFlags & 4) != 0)
		{
			GameObject button = this.CreateButton(this.buttonObject.transform, this.removePrefab, new Vector3((float)buttonX, 0f, 0f));
			buttonX += 110;
			UIClickEvent clickEvent = button.GetComponent<UIClickEvent>();
			clickEvent.target = base.gameObject;
			clickEvent.functionName = "OnClickRemove";
		}
		roc_town_info townInfo = GameDataManager.TownInfo;
		// The world-select button sits in the top-right anchor, apart from the row, and appears
		// only when the town's sizeup_flag is set and back_flag is not 1.
		if (this.itemInfo.back_flag != 1)
		{
			if (townInfo.sizeup_flag != 0U)
			{
				GameObject button = this.CreateButton(this.transAnchorTopRight, this.airshipPrefab, new Vector3(-60f, -60f, 0f));
				UIClickEvent clickEvent = button.GetComponent<UIClickEvent>();
				clickEvent.target = base.gameObject;
				clickEvent.functionName = "OnClickWorld";
			}
		}
		// The model loads asynchronously. Until the callback runs, itemModel stays null and
		// LateUpdate skips moving it. On an error or a null bundle, no preview is shown at all.
		TalroraApp.SharedInstance.MapAssetManager.Load(this.itemInfo.File + ClientDefine.AssetBundleExtension, delegate(UnityEngine.Object bundle, bool IsError)
		{
			if (IsError || bundle == null)
			{
				return;
			}
			this.itemModel = (UnityEngine.Object.Instantiate(bundle) as GameObject);
			this.itemModel.transform.parent = Map.GetRoot().transform;
			// Starts at zero scale so it stays invisible until LateUpdate, which runs after this,
			// gives it a position and a real scale.
			this.itemModel.transform.localScale = Vector3.zero;
			GameObjectUtil.SetLayerRecursively(this.itemModel.transform, TalroraDirector.LayerSetting.Game);
			MapObject.SetActiveName(this.itemModel, MapObject.GetObjectPath(this.itemInfo, PutMenuController.bRotateFlag));
			// Roofs are attached only when a put-list entry exists, so in practice only for moved
			// objects.
			if (PutMenuController.itemList != null && this.itemInfo.Type == MapObjectInfo.Type.Roof)
			{
				this.RoofLoad((int)PutMenuController.itemList.decorationId);
			}
			this.SetupAmphibiousIfNeeded();
		});
	}

	/// <summary>
	/// A roof id of 0 means none is stored, so the template's default roof is used instead. One
	/// copy goes under the Roof node of each of the first two children of the model, at z -5 and z
	/// 5. In the first copy child 1 is hidden, and in the second child 0 is hidden.
	/// </summary>
	private void RoofLoad(int roofID)
	{
		int roofFilePath;
		if (roofID == 0)
		{
			roofFilePath = MapObject.GetRoofDefaultID(PutMenuController.itemID);
		}
		else
		{
			roofFilePath = roofID;
		}
		TalroraApp.SharedInstance.MapAssetManager.Load(MapObject.GetRoofFilePath(roofFilePath) + ClientDefine.AssetBundleExtension, delegate(UnityEngine.Object bundle, bool IsError)
		{
			if (IsError || bundle == null)
			{
				return;
			}
			GameObject roof = UnityEngine.Object.Instantiate(bundle) as GameObject;
			roof.transform.parent = this.itemModel.transform.GetChild(0).Find("Roof");
			roof.transform.localPosition = new Vector3(0f, 0f, -5f);
			roof.transform.localScale = Vector3.one;
			GameObjectUtil.SetLayerRecursively(roof.transform, TalroraDirector.LayerSetting.Game);
			roof.transform.GetChild(1).localScale = Vector3.zero;
			roof = (UnityEngine.Object.Instantiate(bundle) as GameObject);
			roof.transform.parent = this.itemModel.transform.GetChild(1).Find("Roof");
			roof.transform.localPosition = new Vector3(0f, 0f, 5f);
			roof.transform.localScale = Vector3.one;
			GameObjectUtil.SetLayerRecursively(roof.transform, TalroraDirector.LayerSetting.Game);
			roof.transform.GetChild(0).localScale = Vector3.zero;
			// Reapplied after the roofs are attached so the newly added children follow the
			// current rotation's active object.
			MapObject.SetActiveName(this.itemModel, MapObject.GetObjectPath(this.itemInfo, PutMenuController.bRotateFlag));
		});
	}

	/// <summary>
	/// Packs the world into bits 24 and up, x into bits 12 to 23 and y into bits 0 to 11. For
	/// example, world 1, x 3 and y 5 give 16777216 + 12288 + 5 = 16789509. The fields stay separate
	/// only while x and y are below 4096.
	/// </summary>
	public static int ItemIndex()
	{
		return Map.world << 24 | PutMenuController.itemGrid.x << 12 | PutMenuController.itemGrid.y;
	}

	/// <summary>
	/// TouchProc runs first so that this frame's drag is already snapped before the preview, tiles
	/// and menu are placed.
	/// </summary>
	private void LateUpdate()
	{
		this.TouchProc();
		Vector3 center = Map.GridToWorld(PutMenuController.itemGrid, false) + this.itemOffset;
		if (this.itemModel != null)
		{
			if (PutMenuController.mapObject != null)
			{
				// Hides the original object while it is being moved; Destroy restores its scale.
				PutMenuController.mapObject.transform.localScale = Vector3.zero;
			}
			// The x scale of -1 mirrors the preview on the horizontal axis. The z of 30 and the
			// tiles' z of 20 set the depth order of model and tiles.
			this.itemModel.transform.localScale = new Vector3(-1f, 1f, 1f);
			this.itemModel.transform.localPosition = new Vector3(center.x, center.y, 30f);
			this.SetupAmphibiousIfNeeded();
		}
		float maxY = -99999f;
		float minY = 99999f;
		Color okColor = new Color(0f, 1f, 1f, 0.4f);
		Color ngColor = new Color(1f, 0f, 0.2f, 0.4f);
		// Each tile tests only its own cell as 1 by 1, so the player sees which cells block
		// placement. The i-th tile maps to column i % width and row i / width, so with a width of
		// 3, tile 4 is column 1, row 1.
		for (int i = 0; i < this.gridModel.Length; i++)
		{
			int col = i % this.gridSizeW;
			int row = i / this.gridSizeW;
			Vector3 cellPos = Map.GridToWorld(new Map.Grid(PutMenuController.itemGrid.x + col, PutMenuController.itemGrid.y + row), false);
			this.gridModel[i].transform.localPosition = new Vector3(cellPos.x, cellPos.y, 20f);
			UISprite sprite = (UISprite)this.gridModel[i].GetComponent("UISprite");
			sprite.color = (this.ObjectPutCheck(PutMenuController.itemGrid.x + col, PutMenuController.itemGrid.y + row, 1, 1) ? okColor : ngColor);
			// Tracks the footprint's vertical span, padded by 20, so the menu can be set below its
			// lowest point or above its highest one.
			if (maxY < cellPos.y + 20f)
			{
				maxY = cellPos.y + 20f;
			}
			if (minY > cellPos.y - 20f)
			{
				minY = cellPos.y - 20f;
			}
		}
		// Converts from map space through the game camera's viewport into menu-camera space, so
		// the buttons follow the object as the map scrolls or zooms.
		Vector3 anchor = Map.GetRoot().transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(center.x, minY, center.z));
		Vector3 menuPos = this.camMenu.ViewportToWorldPoint(this.camGame.WorldToViewportPoint(anchor));
		menuPos.y -= this.buttonsSize.y;
		// Clamps horizontally so the row, taken as spanning buttonsSize on each side of its
		// centre, stays within the screen.
		if (menuPos.x - this.buttonsSize.x < -MCCameraResizer2D.ScreenSize.x / 2f)
		{
			menuPos.x = -MCCameraResizer2D.ScreenSize.x / 2f + this.buttonsSize.x;
		}
		if (menuPos.x + this.buttonsSize.x > MCCameraResizer2D.ScreenSize.x / 2f)
		{
			menuPos.x = MCCameraResizer2D.ScreenSize.x / 2f - this.buttonsSize.x;
		}
		// When there is no room below the footprint, the menu moves above its top instead, and it
		// is clamped again if that still does not fit.
		if (menuPos.y - this.buttonsSize.y < -MCCameraResizer2D.ScreenSize.y / 2f)
		{
			anchor = Map.GetRoot().transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(center.x, maxY, center.z));
			anchor = this.camMenu.ViewportToWorldPoint(this.camGame.WorldToViewportPoint(anchor));
			menuPos.y = anchor.y + this.buttonsSize.y;
			if (menuPos.y - this.buttonsSize.y < -MCCameraResizer2D.ScreenSize.y / 2f)
			{
				menuPos.y = -MCCameraResizer2D.ScreenSize.y / 2f + this.buttonsSize.y;
			}
		}
		if (menuPos.y + this.buttonsSize.y > MCCameraResizer2D.ScreenSize.y / 2f)
		{
			menuPos.y = MCCameraResizer2D.ScreenSize.y / 2f - this.buttonsSize.y;
		}
		this.buttonObject.transform.localPosition = new Vector3(menuPos.x, menuPos.y, -4f);
	}

	/// <summary>
	/// Grid tiles and the preview are parented to the map root rather than to this object, so each
	/// must be destroyed here on its own. Unity only destroys objects at the end of the frame, so
	/// code that runs after this call in the same handler still works.
	/// </summary>
	private void Destroy()
	{
		for (int i = 0; i < this.gridModel.Length; i++)
		{
			UnityEngine.Object.Destroy(this.gridModel[i]);
		}
		if (this.itemModel != null)
		{
			UnityEngine.Object.Destroy(this.itemModel);
		}
		UnityEngine.Object.Destroy(base.gameObject);
		if (PutMenuController.mapObject != null)
		{
			PutMenuController.mapObject.transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}

	/// <summary>
	/// A drag starts only when a single touch begins within 128 of some footprint cell. A touch
	/// anywhere else is still marked as pressed, but it leaves the camera free to scroll.
	/// </summary>
	private void TouchProc()
	{
		if (this.bTouchDisable)
		{
			return;
		}
		int touchCount = Input.touchCount;
		Vector2 touchPos = Vector2.zero;
		if (touchCount == 1)
		{
			touchPos = Input.GetTouch(0).position;
		}
		// A touch that began elsewhere cannot later grab the object: the hit test runs only while
		// bPress is false.
		if (!this.bPress)
		{
			if (touchCount == 1)
			{
				Vector3 origin = new Vector3(touchPos.x, touchPos.y, 0f);
				int i;
				for (i = 0; i < this.gridSizeH; i++)
				{
					int j;
					for (j = 0; j < this.gridSizeW; j++)
					{
						if (Map.GetGridDistance(origin, PutMenuController.itemGrid.x + j, PutMenuController.itemGrid.y + i) <= 128f)
						{
							break;
						}
					}
					if (j < this.gridSizeW)
					{
						break;
					}
				}
				if (i < this.gridSizeH)
				{
					this.itemPos = Map.GridToWorld(PutMenuController.itemGrid, false);
					PutMenuController.bMoveFlag = true;
					// Turns off camera scrolling while the object is being dragged; it is turned
					// back on when the touch ends.
					CameraController.bFlag = false;
				}
				this.touchPosOld = touchPos;
				this.bPress = true;
			}
		}
		else if (touchCount != 1)
		{
			if (PutMenuController.bMoveFlag)
			{
				PutMenuController.bMoveFlag = false;
				CameraController.bFlag = true;
			}
			this.bPress = false;
		}
		if (PutMenuController.bMoveFlag)
		{
			// Both screen points are converted at the same depth, so their difference is the
			// world-space movement of the finger since the last frame.
			Vector3 worldNow = this.camGame.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 10f));
			Vector3 worldOld = this.camGame.ScreenToWorldPoint(new Vector3(this.touchPosOld.x, this.touchPosOld.y, 10f));
			Vector3 delta = worldNow - worldOld;
			this.itemPos.x = this.itemPos.x + delta.x;
			this.itemPos.y = this.itemPos.y + delta.y;
			// Clamps so that the footprint's centre, itemPos plus the offset, stays inside the
			// map's scroll bounds before it is snapped to the grid.
			if (this.itemPos.x + this.itemOffset.x < Map.ScrollXMin)
			{
				this.itemPos.x = Map.ScrollXMin - this.itemOffset.x;
			}
			if (this.itemPos.x + this.itemOffset.x > Map.ScrollXMax)
			{
				this.itemPos.x = Map.ScrollXMax - this.itemOffset.x;
			}
			if (this.itemPos.y + this.itemOffset.y < Map.ScrollYMin)
			{
				this.itemPos.y = Map.ScrollYMin - this.itemOffset.y;
			}
			if (this.itemPos.y + this.itemOffset.y > Map.ScrollYMax)
			{
				this.itemPos.y = Map.ScrollYMax - this.itemOffset.y;
			}
			Map.WorldToGrid(this.itemPos, out PutMenuController.itemGrid);
			this.touchPosOld = touchPos;
		}
	}

	/// <summary>
	/// Every mode first checks the full rotated footprint. After that, each mode sends its own
	/// request and updates the local map without waiting for a response, since Connect is given no
	/// callback.
	/// </summary>
	private void OnClickDecide()
	{
		if (!this.ObjectPutCheck(PutMenuController.itemGrid.x, PutMenuController.itemGrid.y, this.gridSizeW, this.gridSizeH))
		{
			SoundPlayer.PlaySE(SoundPlayer.SE.SE_NG);
			return;
		}
		if (PutMenuController.editMode == PutMenuController.Mode.MoveObject)
		{
			SoundPlayer.PlaySE(SoundPlayer.SE.SE_OK);
			ReqMoveObject moveReq = TalroraNetCommandExtension.ToRequest(TalroraNetCommand.REQ_MOVE_OBJECT) as ReqMoveObject;
			moveReq.item_template_id = (uint)PutMenuController.itemID;
			moveReq.old_item_index_x_y = PutMenuController.itemList.itemIndex;
			moveReq.new_item_index_x_y = PutMenuController.ItemIndex();
			moveReq.way = (short)PutMenuController.bRotateFlag;
			moveReq.time = (uint)MCSystem.GetUnixTimeServerTime();
			moveReq.Connect(null, 1000);
			// If no live object was found at the listed index in Start, one is built from the
			// put-list entry so that there is something to move.
			if (PutMenuController.mapObject == null)
			{
				PutMenuController.mapObject = Map.CreateObject(PutMenuController.itemList);
			}
			// The old cells are cleared and connected pieces are reloaded at the old position
			// before moving, then again at the new position. Without this, neighbours on both
			// sides would keep their stale connections.
			Map.CellClear(PutMenuController.mapObject);
			if (this.itemInfo.IsConcatenation)
			{
				Map.ReloadWay(PutMenuController.mapObject.id, PutMenuController.mapObject.mapGrid.x, PutMenuController.mapObject.mapGrid.y);
			}
			PutMenuController.mapObject.world = Map.world;
			PutMenuController.mapObject.mapGrid = PutMenuController.itemGrid;
			PutMenuController.mapObject.rotate = PutMenuController.bRotateFlag;
			PutMenuController.mapObject.Retransform();
			Map.CellCreate(PutMenuController.mapObject);
			if (this.itemInfo.IsConcatenation)
			{
				Map.ReloadWay(PutMenuController.mapObject.id, PutMenuController.mapObject.mapGrid.x, PutMenuController.mapObject.mapGrid.y);
			}
			MainMenuController.ReturnMainMenu();
			this.Destroy();
			// The static reference is still valid after Destroy, so the moved object can be
			// flagged for reload here.
			PutMenuController.mapObject.reloadFlag = true;
		}
		else if (PutMenuController.editMode == PutMenuController.Mode.WarehouseObject)
		{
			this.PutWarehouse();
		}
		else if (PutMenuController.editMode == PutMenuController.Mode.PresentObject)
		{
			this.PutPresent();
		}
		else
		{
			int buildXP = this.itemInfo.BuildXP;
			int coinPrice = this.itemInfo.CoinPrice;
			int payPrice = this.itemInfo.PayPrice;
			// Tickets are checked before coins, so a player short on both sees only the ticket
			// prompt. Choosing yes opens the ticket tab of the market and closes this menu.
			if ((long)GameDataManager.PlayerInfo.total_ticket < (long)payPrice)
			{
				SoundPlayer.PlaySE(SoundPlayer.SE.SE_NG);
				PopUpWindowFactory.CreateYesNoLocalize("MARKET_005", delegate
				{
					Market.SelectTabTicket();
					this.Destroy();
				}, delegate
				{
				}, false);
				return;
			}
			if ((long)GameDataManager.PlayerInfo.money < (long)coinPrice)
			{
				SoundPlayer.PlaySE(SoundPlayer.SE.SE_NG);
				PopUpWindowFactory.CreateOkLocalize("MARKET_004_2", null, false);
				return;
			}
			MapObjectPutList.Item item = new MapObjectPutList.Item();
			item.templateId = PutMenuController.itemID;
			item.world = Map.world;
			item.gridX = PutMenuController.itemGrid.x;
			item.gridY = PutMenuController.itemGrid.y;
			item.rotate = PutMenuController.bRotateFlag;
			// An item with a build time is charged now but gives no XP. It starts in state 1 with
			// its end time set to the start time plus BuildTime. An item without a build time
			// gives XP at once, and planters start in state 5.
			if (this.itemInfo.BuildTime > 0u)
			{
				SoundPlayer.PlaySE(SoundPlayer.SE.SE_NEW_OBJECT);
				GameDataManager.AddMoney(-coinPrice);
				GameDataManager.AddTicket(-payPrice);
				if (this.itemModel != null)
				{
					Map.sharedInstance.GetCoinXP(this.itemModel.transform.localPosition, -coinPrice, 0);
				}
				item.startTime = (uint)MCSystem.GetUnixTimeServerTime();
				item.endTime = item.startTime + this.itemInfo.BuildTime;
				item.state = 1;
			}
			else
			{
				SoundPlayer.PlaySE(SoundPlayer.SE.SE_OK);
				GameDataManager.AddMoney(-coinPrice);
				GameDataManager.AddTicket(-payPrice);
				GameDataManager.AddTownExp((uint)buildXP);
				if (this.itemModel != null)
				{
					Map.sharedInstance.GetCoinXP(this.itemModel.transform.localPosition, -coinPrice, buildXP);
				}
				if (this.itemInfo.Type == MapObjectInfo.Type.Planter)
				{
					item.state = 5;
				}
			}
			MapObjectPutList.AddItem(item);
			MapObject mapObject = Map.CreateObject(item);
			Map.CellCreate(mapObject);
			if (this.itemInfo.IsConcatenation)
			{
				Map.ReloadWay(PutMenuController.itemID, PutMenuController.itemGrid.x, PutMenuController.itemGrid.y);
			}
			Map.PrettyValueAdd(mapObject);
			// Items that cost tickets are reported with the payment request, and all others with
			// the buy request. Both close the menu.
			if (this.itemInfo.PayPrice != 0)
			{
				ReqPaymentObject paymentReq = TalroraNetCommandExtension.ToRequest(TalroraNetCommand.REQ_PAYMENT_OBJECT) as ReqPaymentObject;
				paymentReq.item_template_id = (uint)PutMenuController.itemID;
				paymentReq.item_index_x_y = PutMenuController.ItemIndex();
				paymentReq.way = (short)PutMenuController.bRotateFlag;
				paymentReq.time = (uint)MCSystem.GetUnixTimeServerTime();
				paymentReq.Connect(null, 1000);
				MainMenuController.ReturnMainMenu();
				this.Destroy();
			}
			else
			{
				ReqBuyObject buyReq = TalroraNetCommandExtension.ToRequest(TalroraNetCommand.REQ_BUY_OBJECT) as ReqBuyObject;
				buyReq.item_template_id = (uint)PutMenuController.itemID;
				buyReq.item_index_x_y = PutMenuController.ItemIndex();
				buyReq.way = (short)PutMenuController.bRotateFlag;
				buyReq.time = (uint)MCSystem.GetUnixTimeServerTime();
				buyReq.Connect(null, 1000);
				// When set_max is 999, the menu stays open after a buy, so the player can place
				// another copy right away.
				if (this.itemInfo.set_max != 999)
				{
					MainMenuController.ReturnMainMenu();
					this.Destroy();
				}
			}
			// Logs the purchase with the item ID as eight hex digits, but not while the tutorial
			// is playing.
			if (GoogleAnalytics.instance && !TutorialCompletion.PlayFlag())
			{
				GoogleAnalytics.instance.LogMarket("Market", "purchase_item", this.itemInfo.ID.ToString("X8"));
			}
		}
	}

	/// <summary>
	/// Applies the same build rules as a shop purchase, but with no coin or ticket cost. The
	/// present is then sent to the server by its item index, removed from the present list and
	/// added to the present log.
	/// </summary>
	private void PutPresent()
	{
		MapObjectPutList.Item item = new MapObjectPutList.Item();
		item.templateId = PutMenuController.itemID;
		item.world = Map.world;
		item.gridX = PutMenuController.itemGrid.x;
		item.gridY = PutMenuController.itemGrid.y;
		item.rotate = PutMenuController.bRotateFlag;
		if (this.itemInfo.BuildTime > 0u)
		{
			SoundPlayer.PlaySE(SoundPlayer.SE.SE_NEW_OBJECT);
			item.startTime = (uint)MCSystem.GetUnixTimeServerTime();
			item.endTime = item.startTime + this.itemInfo.BuildTime;
			item.state = 1;
		}
		else
		{
			SoundPlayer.PlaySE(SoundPlayer.SE.SE_OK);
			GameDataManager.AddTownExp((uint)this.itemInfo.BuildXP);
			if (this.itemModel != null)
			{
				Map.sharedInstance.GetCoinXP(this.itemModel.transform.localPosition, 0, this.itemInfo.BuildXP);
			}
			if (this.itemInfo.Type == MapObjectInfo.Type.Planter)
			{
				item.state = 5;
			}
		}
		MapObjectPutList.AddItem(item);
		MapObject mapObject = Map.CreateObject(item);
		Map.CellCreate(mapObject);
		if (this.itemInfo.IsConcatenation)
		{
			Map.ReloadWay(PutMenuController.itemID, PutMenuController.itemGrid.x, PutMenuController.itemGrid.y);
		}
		Map.PrettyValueAdd(mapObject);
		ReqReceivePresentObject req = TalroraNetCommandExtension.ToRequest(TalroraNetCommand.REQ_RECEIVE_PRESENT_OBJECT) as ReqReceivePresentObject;
		req.item_index = PutMenuController.presentInfo.item_index;
		req.item_template_id = (uint)PutMenuController.itemID;
		req.item_index_x_y = PutMenuController.ItemIndex();
		req.way = (short)PutMenuController.bRotateFlag;
		// Uses the start time of the new item rather than reading the server clock again.
		req.time = (uint)item.startTime;
		req.Connect(null, 1000);
		PresentGet.RemoveItem(PutMenuController.presentInfo);
		MainMenuController.ReturnMainMenu();
		PresentGet.AddPresentLog(PutMenuController.presentInfo);
		this.Destroy();
	}

	/// <summary>
	/// A stored item is placed already finished through BuildCompletion. One is taken from the
	/// warehouse stock, and the menu stays open for the next copy until the stock reaches zero.
	/// </summary>
	private void PutWarehouse()
	{
		SoundPlayer.PlaySE(SoundPlayer.SE.SE_OK);
		ReqPopObject req = TalroraNetCommandExtension.ToRequest(TalroraNetCommand.REQ_POP_OBJECT) as ReqPopObject;
		req.item_template_id = (uint)PutMenuController.itemID;
		req.item_index_x_y = PutMenuController.ItemIndex();
		req.way = (short)PutMenuController.bRotateFlag;
		req.time = (uint)MCSystem.GetUnixTimeServerTime();
		req.Connect(null, 1000);
		MapObjectPutList.Item item = new MapObjectPutList.Item();
		item.templateId = PutMenuController.itemID;
		item.world = Map.world;
		item.gridX = PutMenuController.itemGrid.x;
		item.gridY = PutMenuController.itemGrid.y;
		item.rotate = PutMenuController.bRotateFlag;
		MapObjectPutList.AddItem(item);
		MapObject mapObject = Map.CreateObject(item);
		mapObject.BuildCompletion();
		Map.CellCreate(mapObject);
		if (this.itemInfo.IsConcatenation)
		{
			Map.ReloadWay(PutMenuController.itemID, PutMenuController.itemGrid.x, PutMenuController.itemGrid.y);
		}
		Map.PrettyValueAdd(mapObject);
		MapObjectWarehouseList.Item itemFromID = MapObjectWarehouseList.GetItemFromID(PutMenuController.itemID);
		itemFromID.item_count--;
		if (itemFromID.item_count <= 0)
		{
			MapObjectWarehouseList.RemoveItem(itemFromID);
			MainMenuController.ReturnMainMenu();
			this.Destroy();
		}
	}

	/// <summary>
	/// Turns the footprint while keeping its centre in about the same place. The centre is computed
	/// with the old offset, moved 1 unit in y, clamped, and then snapped back using the new offset.
	/// </summary>
	private void OnClickRotate()
	{
		SoundPlayer.PlaySE(SoundPlayer.SE.SE_SELECT);
		PutMenuController.bRotateFlag = ((PutMenuController.bRotateFlag != 0) ? 0 : 1);
		Vector3 pos = Map.GridToWorld(PutMenuController.itemGrid, false) + this.itemOffset;
		if (PutMenuController.bRotateFlag == 1)
		{
			pos.y -= 1f;
		}
		else
		{
			pos.y += 1f;
		}
		this.ResetRotate();
		if (pos.x + this.itemOffset.x < Map.ScrollXMin)
		{
			pos.x = Map.ScrollXMin - this.itemOffset.x;
		}
		if (pos.x + this.itemOffset.x > Map.ScrollXMax)
		{
			pos.x = Map.ScrollXMax - this.itemOffset.x;
		}
		if (pos.y + this.itemOffset.y < Map.ScrollYMin)
		{
			pos.y = Map.ScrollYMin - this.itemOffset.y;
		}
		if (pos.y + this.itemOffset.y > Map.ScrollYMax)
		{
			pos.y = Map.ScrollYMax - this.itemOffset.y;
		}
		Map.WorldToGrid(pos - this.itemOffset, out PutMenuController.itemGrid);
		MapObject.SetActiveName(this.itemModel, MapObject.GetObjectPath(this.itemInfo, PutMenuController.bRotateFlag));
		this.SetupAmphibiousIfNeeded();
	}

	/// <summary>
	/// Opens a confirm window and blocks touch and camera movement until RemoveYes or RemoveNo
	/// answers. Items that cannot be sold show a message instead.
	/// </summary>
	private void OnClickRemove()
	{
		if (PutMenuController.mapObject == null)
		{
			return;
		}
		MapObjectInfo.Item itemFromID = MapObjectInfo.GetItemFromID(PutMenuController.itemID);
		if (itemFromID == null)
		{
			return;
		}
		if (itemFromID.sell_flag == 0)
		{
			PopUpWindowFactory.CreateOkLocalize("CONSTRUCTION_008", null, false);
			return;
		}
		SoundPlayer.PlaySE(SoundPlayer.SE.SE_SELECT);
		CameraController.bFlag = false;
		this.bTouchDisable = true;
		this.removeWindowObject = (UnityEngine.Object.Instantiate(this.removeWindowPrefab) as GameObject);
		this.removeWindowObject.transform.parent = base.transform;
		UIButtonMessage component = this.removeWindowObject.transform.Find("Button_decide").GetComponent<UIButtonMessage>();
		component.target = base.gameObject;
		component.functionName = "RemoveYes";
		component = this.removeWindowObject.transform.Find("Button_cancel").GetComponent<UIButtonMessage>();
		component.target = base.gameObject;
		component.functionName = "RemoveNo";
	}

	/// <summary>
	/// Lowers the town's pretty value before removing the object, while the object still exists to
	/// be measured.
	/// </summary>
	private void RemoveYes()
	{
		ReqDeleteObject req = TalroraNetCommandExtension.ToRequest(TalroraNetCommand.REQ_DELETE_OBJECT) as ReqDeleteObject;
		req.item_template_id = (uint)PutMenuController.itemID;
		req.item_index_x_y = PutMenuController.mapObject.itemIndex;
		req.time = (uint)MCSystem.GetUnixTimeServerTime();
		req.Connect(null, 1000);
		CameraController.bFlag = true;
		this.bTouchDisable = false;
		Map.PrettyValueSub(PutMenuController.mapObject);
		Map.RemoveObject(PutMenuController.mapObject);
		MainMenuController.ReturnMainMenu();
		this.Destroy();
		UnityEngine.Object.Destroy(this.removeWindowObject);
	}

	/// <summary>
	/// Input is restored only after every finger lifts, so the tap that closed the window does not
	/// start a drag in TouchProc.
	/// </summary>
	private void RemoveNo()
	{
		UnityEngine.Object.Destroy(this.removeWindowObject);
		base.StartCoroutine(this.WaitTouchUp());
	}

	private IEnumerator WaitTouchUp()
	{
		while (Input.touchCount > 0)
		{
			yield return null;
		}
		CameraController.bFlag = true;
		this.bTouchDisable = false;
		yield break;
	}

	/// <summary>
	/// Does nothing while the tutorial lock refuses the button. When a present is cancelled, the
	/// player goes back to the present list instead of the main menu.
	/// </summary>
	private void OnClickCancel()
	{
		if (!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.Lock))
		{
			return;
		}
		SoundPlayer.PlaySE(SoundPlayer.SE.SE_NG);
		if (PutMenuController.editMode == PutMenuController.Mode.PresentObject)
		{
			MainMenuController.GoPresentReceive();
		}
		else
		{
			MainMenuController.ReturnMainMenu();
		}
		this.Destroy();
	}

	/// <summary>
	/// Input stays blocked while the storage box flow runs. The first callback closes the menu, and
	/// the second only gives input back.
	/// </summary>
	private void OnClickWarehouse()
	{
		CameraController.bFlag = false;
		this.bTouchDisable = true;
		StorageBoxMultiBox.StoreBoxStock(PutMenuController.itemList.itemIndex, delegate
		{
			MainMenuController.ReturnMainMenu();
			this.Destroy();
		}, delegate
		{
			CameraController.bFlag = true;
			this.bTouchDisable = false;
		});
	}

	/// <summary>
	/// Touch stays disabled until the world selector's callback runs.
	/// </summary>
	private void OnClickWorld()
	{
		this.bTouchDisable = true;
		Map.WorldSelectOpen(WorldSelect.Mode.PutObject, delegate
		{
			this.bTouchDisable = false;
		});
	}

	/// <summary>
	/// Returns true for an empty range. Cells held by the object being moved are skipped, so it can
	/// overlap its own old spot. Land needs a cell flag of zero. Water needs bit 4 set and bit 1
	/// clear. Amphibious rejects bit 1, and rejects bit 2 on a cell that is not water. Any other
	/// place type is accepted.
	/// </summary>
	private bool ObjectPutCheck(int gridX, int gridY, int gridW, int gridH)
	{
		for (int i = 0; i < gridH; i++)
		{
			for (int j = 0; j < gridW; j++)
			{
				Map.MapCell cell = Map.GetCell(gridX + j, gridY + i);
				if (PutMenuController.mapObject != null && PutMenuController.mapObject == cell.mapObject)
				{
					continue;
				}
				switch (this.itemInfo.Place)
				{
				case MapObjectInfo.PutablePlace.Land:
					if (cell.flag != 0)
					{
						return false;
					}
					break;
				case MapObjectInfo.PutablePlace.Water:
					if ((cell.flag & 4) == 0 || (cell.flag & 1) != 0)
					{
						return false;
					}
					break;
				case MapObjectInfo.PutablePlace.Amphibious:
					if ((cell.flag & 1) != 0 || (!cell.IsWater() && (cell.flag & 2) != 0))
					{
						return false;
					}
					break;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Only sets the UIButtonMessage target here. Callers also set the UIClickEvent target and
	/// function name for each button.
	/// </summary>
	private GameObject CreateButton(Transform parent, GameObject prefab, Vector3 localPosition)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		gameObject.transform.parent = parent;
		gameObject.transform.localPosition = localPosition;
		UIButtonMessage component = gameObject.GetComponent<UIButtonMessage>();
		component.target = base.gameObject;
		return gameObject;
	}

	/// <summary>
	/// When the rotation is 1, width and height swap. For example, a 2 by 3 item gives a 3 by 2
	/// footprint, and the offset is recomputed to match.
	/// </summary>
	private void ResetRotate()
	{
		this.gridSizeW = ((PutMenuController.bRotateFlag == 0) ? this.itemInfo.GridWidth : this.itemInfo.GridHeight);
		this.gridSizeH = ((PutMenuController.bRotateFlag == 0) ? this.itemInfo.GridHeight : this.itemInfo.GridWidth);
		this.itemOffset = Map.GridSizeToOffset(this.gridSizeW, this.gridSizeH);
	}

	/// <summary>
	/// Sends the current grid cell to each direct child of the model that carries amphibious
	/// parameters. It is called every frame the model exists, so these follow the drag.
	/// </summary>
	private void SetupAmphibiousIfNeeded()
	{
		foreach (Transform item in this.itemModel.transform)
		{
			MapObjectAmphibiousParam component = item.gameObject.GetComponent<MapObjectAmphibiousParam>();
			if (component != null)
			{
				component.Setup(PutMenuController.itemGrid);
			}
		}
	}
}
