using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Talrora;
using Talrora.Net;

/// <summary>
/// The town map: an isometric grid of cells that objects are placed on, moved across and removed from,
/// and that characters walk over. Map positions are local to the map's root (this object).
/// </summary>
public class Map : MonoBehaviour
{
	/// <summary>A cell position on the grid.</summary>
	public class Grid
	{
		public int x;
		public int y;

		public Grid()
		{
		}

		public Grid(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>Inside the map.</summary>
		public bool isValid
		{
			get { return x >= 0 && x < mapGridX && y >= 0 && y < mapGridY; }
		}

		public bool IsEqual(Grid grid)
		{
			return grid != null && grid.x == x && grid.y == y;
		}
	}

	/// <summary>The bits of MapCell.flag.</summary>
	public static class FlagId
	{
		/// <summary>An object stands on the cell.</summary>
		public const int Object = 1;
		/// <summary>Characters can't pass (an object that is not a road, or ground that can't be entered).</summary>
		public const int Stop = 2;
		public const int Water = 4;
	}

	/// <summary>One cell of the grid.</summary>
	public class MapCell
	{
		public int flag;
		public MapObject mapObject;
		public MapObjectInfo.Item ObjectInfo;

		public bool IsWater()
		{
			return (flag & FlagId.Water) != 0;
		}

		/// <summary>A character may walk here: water only over a road, land when nothing stops it.</summary>
		public bool IsMove()
		{
			if (IsWater())
			{
				return ObjectInfo != null && ObjectInfo.IsRoad;
			}
			return (flag & FlagId.Stop) == 0;
		}

		/// <summary>The cost of walking over the cell: roads are cheaper.</summary>
		public int GetMoveCost()
		{
			return ObjectInfo != null && ObjectInfo.IsRoad ? 1 : 2;
		}
	}

	public const int mapGridX = 32;
	public const int mapGridY = 32;

	/// <summary>Half a cell's width and height on the map (a cell is a diamond).</summary>
	private const float HALF_W = 32f;
	private const float HALF_H = 16f;
	/// <summary>The y of the map's top corner: the map is centered on its root.</summary>
	private const float TOP = (mapGridX + mapGridY) * HALF_H / 2f;

	public const float ScrollXMin = -mapGridY * HALF_W;
	public const float ScrollXMax = mapGridX * HALF_W;
	public const float ScrollYMin = -TOP;
	public const float ScrollYMax = TOP;

	/// <summary>How far (map units) from an object a touch still selects it.</summary>
	private const float TOUCH_DISTANCE = 64f;
	private const int PRETTY_TYPE_COUNT = 8;

	/// <summary>The world (town area) shown; the title sets it from SaveData.lastWorld.</summary>
	public static int world;

	public static Map sharedInstance { get; private set; }

	public static MapCell[] cell = new MapCell[mapGridX * mapGridY];

	/// <summary>The town's prettiness per pretty_type: the sum over the objects on the map.</summary>
	public static int[] prettyValue = new int[PRETTY_TYPE_COUNT];

	/// <summary>Each cell's ground flags (water, can't enter), without objects.</summary>
	private static int[] ground = new int[mapGridX * mapGridY];
	private static Grid gate = new Grid(mapGridX / 2, mapGridY - 1);
	private static readonly MapCell outside = new MapCell() { flag = FlagId.Object | FlagId.Stop };
	private static readonly List<MapObject> objects = new List<MapObject>();

	public GameObject worldSelectPrefab;
	public GameObject magicWateringCanPrefab;

	/// <summary>A harvest of all flowers has finished.</summary>
	public bool harvestFlg;

	static Map()
	{
		ResetCells();
	}

	void Awake()
	{
		sharedInstance = this;
		objects.Clear();
		LoadGround();
		ResetCells();
	}

	void OnDestroy()
	{
		if (sharedInstance == this)
		{
			sharedInstance = null;
			objects.Clear();
		}
	}

	/// <summary>The ground of the world: the map background's cells (none: all land, the gate at the bottom-left edge).</summary>
	private static void LoadGround()
	{
		ground = new int[mapGridX * mapGridY];
		gate = new Grid(mapGridX / 2, mapGridY - 1);
		MapBgParam param = Resources.Load("MapBgParam" + world) as MapBgParam;
		if (param == null || param.datas == null)
		{
			return;
		}
		foreach (MapBgParamData data in param.datas)
		{
			Grid grid = data != null ? new Grid(data.x, data.y) : null;
			if (grid == null || !grid.isValid)
			{
				continue;
			}
			switch (data.type)
			{
			case MapBgParamData.Type.Unenterable:
				ground[GridToIndex(grid)] |= FlagId.Stop;
				break;
			case MapBgParamData.Type.Water:
				ground[GridToIndex(grid)] |= FlagId.Water;
				break;
			case MapBgParamData.Type.Entrance:
				gate = grid;
				break;
			}
		}
	}

	private static void ResetCells()
	{
		MapCell[] cells = new MapCell[mapGridX * mapGridY];
		for (int i = 0; i < cells.Length; i++)
		{
			cells[i] = new MapCell() { flag = ground[i] };
		}
		cell = cells;
		prettyValue = new int[PRETTY_TYPE_COUNT];
	}

	// ---- grid and positions ----

	/// <summary>The map position of a cell's top corner, or of its center.</summary>
	public static Vector3 GridToWorld(Grid grid, bool center = false)
	{
		Vector3 pos = new Vector3((grid.x - grid.y) * HALF_W, TOP - (grid.x + grid.y) * HALF_H, 0f);
		return center ? pos + GridSizeToOffset(1, 1) : pos;
	}

	/// <summary>From the top corner of a w x h area to its center.</summary>
	public static Vector3 GridSizeToOffset(int w, int h)
	{
		return new Vector3((w - h) * HALF_W / 2f, -(w + h) * HALF_H / 2f, 0f);
	}

	/// <summary>The cell under a map position (outside the map: an invalid grid).</summary>
	public static void WorldToGrid(Vector3 pos, out Grid grid)
	{
		float u = pos.x / HALF_W;
		float v = (TOP - pos.y) / HALF_H;
		grid = new Grid(Mathf.FloorToInt((v + u) / 2f + 0.001f), Mathf.FloorToInt((v - u) / 2f + 0.001f));
	}

	/// <summary>The cell under a map position, the nearest cell of the map when outside.</summary>
	public static void WorldToGridClamp(Vector3 pos, out Grid grid)
	{
		WorldToGrid(pos, out grid);
		grid.x = Mathf.Clamp(grid.x, 0, mapGridX - 1);
		grid.y = Mathf.Clamp(grid.y, 0, mapGridY - 1);
	}

	public static int GridToIndex(Grid grid)
	{
		return grid.y * mapGridX + grid.x;
	}

	/// <summary>The cell at x, y; outside the map a cell that takes nothing.</summary>
	public static MapCell GetCell(int x, int y)
	{
		Grid grid = new Grid(x, y);
		return grid.isValid ? cell[GridToIndex(grid)] : outside;
	}

	/// <summary>The depth of a map position: lower on the map is nearer.</summary>
	public static float GetZ(float y)
	{
		return 100f + y * 0.1f;
	}

	public static bool IsMapOut(Vector2 pos)
	{
		Grid grid;
		WorldToGrid(pos, out grid);
		return !grid.isValid;
	}

	/// <summary>The center of the gate where characters come into the town.</summary>
	public static Vector3 GetGate()
	{
		return GridToWorld(gate, true);
	}

	public static GameObject GetRoot()
	{
		return sharedInstance != null ? sharedInstance.gameObject : null;
	}

	/// <summary>The screen distance between a screen point and the center of cell x, y.</summary>
	public static float GetGridDistance(Vector3 screenPos, int x, int y)
	{
		Vector3 p = LocalToScreen(GridToWorld(new Grid(x, y), true));
		return Vector2.Distance(new Vector2(p.x, p.y), new Vector2(screenPos.x, screenPos.y));
	}

	private static Camera GameCamera()
	{
		UICamera uiCamera = UICamera.FindCameraForLayer(TalroraDirector.LayerSetting.Game);
		return uiCamera != null ? uiCamera.cachedCamera : null;
	}

	private static Vector3 LocalToScreen(Vector3 local)
	{
		GameObject root = GetRoot();
		Vector3 pos = root != null ? root.transform.localToWorldMatrix.MultiplyPoint3x4(local) : local;
		Camera camera = GameCamera();
		return camera != null ? camera.WorldToScreenPoint(pos) : pos;
	}

	private static Vector3 ScreenToLocal(Vector3 screenPos)
	{
		Camera camera = GameCamera();
		Vector3 pos = camera != null ? camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 10f)) : screenPos;
		GameObject root = GetRoot();
		return root != null ? root.transform.worldToLocalMatrix.MultiplyPoint3x4(pos) : pos;
	}

	// ---- the objects on the map ----

	/// <summary>Makes the object of a put-list entry and puts it on the map (its cells are taken by CellCreate).</summary>
	public static MapObject CreateObject(MapObjectPutList.Item item)
	{
		if (sharedInstance == null || item == null)
		{
			return null;
		}
		if (MapObjectInfo.GetItemFromID(item.templateId) == null)
		{
			Debug.LogWarning("Map.CreateObject: no catalogue entry for " + item.templateId.ToString("X8"));
			return null;
		}
		GameObject go = new GameObject(item.templateId.ToString("X8"));
		go.layer = TalroraDirector.LayerSetting.Game;
		go.transform.parent = sharedInstance.transform;
		go.transform.localScale = Vector3.one;
		MapObject mapObject = go.AddComponent<MapObject>();
		mapObject.Init(item);
		objects.Add(mapObject);
		return mapObject;
	}

	/// <summary>Takes the cells under the object.</summary>
	public static void CellCreate(MapObject mapObject)
	{
		if (mapObject == null || mapObject.templateData == null)
		{
			return;
		}
		MapObjectInfo.Item info = mapObject.templateData;
		int w = mapObject.rotate == 0 ? info.GridWidth : info.GridHeight;
		int h = mapObject.rotate == 0 ? info.GridHeight : info.GridWidth;
		int flag = FlagId.Object | (info.IsRoad ? 0 : FlagId.Stop);
		for (int y = 0; y < h; y++)
		{
			for (int x = 0; x < w; x++)
			{
				Grid grid = new Grid(mapObject.mapGrid.x + x, mapObject.mapGrid.y + y);
				if (!grid.isValid)
				{
					continue;
				}
				MapCell c = cell[GridToIndex(grid)];
				c.flag |= flag;
				c.mapObject = mapObject;
				c.ObjectInfo = info;
			}
		}
	}

	/// <summary>Frees the cells the object took.</summary>
	public static void CellClear(MapObject mapObject)
	{
		for (int i = 0; i < cell.Length; i++)
		{
			if (cell[i].mapObject == mapObject)
			{
				cell[i].flag = ground[i];
				cell[i].mapObject = null;
				cell[i].ObjectInfo = null;
			}
		}
	}

	/// <summary>Takes the object off the map and out of the put list.</summary>
	public static void RemoveObject(MapObject mapObject)
	{
		if (mapObject == null)
		{
			return;
		}
		CellClear(mapObject);
		if (mapObject.templateData != null && mapObject.templateData.IsConcatenation)
		{
			ReloadWay(mapObject.id, mapObject.mapGrid.x, mapObject.mapGrid.y);
		}
		objects.Remove(mapObject);
		MapObjectPutList.RemoveItem(mapObject.putData);
		Destroy(mapObject.gameObject);
	}

	/// <summary>Puts the put list's objects of the current world on the map, then calls back.</summary>
	public void LoadObjects(Action finished)
	{
		StartCoroutine(LoadObjectsRoutine(finished));
	}

	private IEnumerator LoadObjectsRoutine(Action finished)
	{
		foreach (MapObject o in objects.ToArray())
		{
			if (o != null)
			{
				Destroy(o.gameObject);
			}
		}
		objects.Clear();
		ResetCells();
		foreach (MapObjectPutList.Item item in PutItems())
		{
			if (item.world != world)
			{
				continue;
			}
			MapObject mapObject = CreateObject(item);
			CellCreate(mapObject);
			PrettyValueAdd(mapObject);
		}
		yield return null;
		if (FriendWatering.SharedInstance != null)
		{
			FriendWatering.SharedInstance.Init();
		}
		if (finished != null)
		{
			finished();
		}
	}

	/// <summary>The objects to show: the player's put list; in a friend's town, the friend's lists as Loading_FriendGameData cached them.</summary>
	private static MapObjectPutList.Item[] PutItems()
	{
		if (Application.loadedLevelName != "Scene_FriendTown")
		{
			return MapObjectPutList.ToArray();
		}
		Talrora.Net.Cache.TalroraNetCache cache = Talrora.Net.Cache.TalroraNetCache.SharedInstance;
		List<MapObjectPutList.Item> items = new List<MapObjectPutList.Item>();
		roc_house_list houses = cache.Get(ServerClassCode.roc_house_list) as roc_house_list;
		roc_planter_list planters = cache.Get(ServerClassCode.roc_planter_list) as roc_planter_list;
		roc_puzzle_list puzzles = cache.Get(ServerClassCode.roc_puzzle_list) as roc_puzzle_list;
		roc_shop_list shops = cache.Get(ServerClassCode.roc_shop_list) as roc_shop_list;
		roc_object_list others = cache.Get(ServerClassCode.roc_object_list) as roc_object_list;
		if (houses != null)
		{
			items.AddRange(Array.ConvertAll(houses.roc_house_info, MapObjectPutList.SetHouseInfo));
		}
		if (planters != null)
		{
			items.AddRange(Array.ConvertAll(planters.roc_planter_info, MapObjectPutList.SetPlanterInfo));
		}
		if (puzzles != null)
		{
			items.AddRange(Array.ConvertAll(puzzles.roc_puzzle_info, MapObjectPutList.SetPuzzleInfo));
		}
		if (shops != null)
		{
			items.AddRange(Array.ConvertAll(shops.roc_shop_info, MapObjectPutList.SetShopInfo));
		}
		if (others != null)
		{
			items.AddRange(Array.ConvertAll(others.roc_object_info, MapObjectPutList.SetObjectInfo));
		}
		return items.ToArray();
	}

	private static List<MapObject> Objects(Predicate<MapObject> match)
	{
		return objects.FindAll(o => o != null && o.templateData != null && match(o));
	}

	public static MapObject[] GetMapObjectFromID(int id)
	{
		return Objects(o => o.id == id).ToArray();
	}

	public static MapObject GetMapObjectFromIndex(int itemIndex)
	{
		return Objects(o => o.itemIndex == itemIndex).Find(o => true);
	}

	public static MapObject[] GetMapObjectFromState(MapObjectPutList.State state)
	{
		return Objects(o => o.state == state).ToArray();
	}

	public static MapObject[] GetMapObjectFromType(MapObjectInfo.Type type)
	{
		return Objects(o => o.type == type).ToArray();
	}

	public static MapObject[] GetMapObjectFromTypeAndState(MapObjectInfo.Type type, MapObjectPutList.State state)
	{
		return Objects(o => o.type == type && o.state == state).ToArray();
	}

	public static MapObject GetMapObjectFromGrid(Grid grid)
	{
		return grid == null ? null : GetCell(grid.x, grid.y).mapObject;
	}

	/// <summary>The object under a screen point, else the nearest one within reach, else null.</summary>
	public static MapObject GetMapObjectFromDistance(Vector3 screenPos)
	{
		Vector3 local = ScreenToLocal(screenPos);
		Grid grid;
		WorldToGrid(local, out grid);
		MapObject hit = GetMapObjectFromGrid(grid);
		if (hit != null)
		{
			return hit;
		}
		float best = TOUCH_DISTANCE;
		foreach (MapObject o in Objects(o => true))
		{
			Vector3 p = o.transform.localPosition;
			float d = Vector2.Distance(new Vector2(p.x, p.y), new Vector2(local.x, local.y));
			if (d <= best)
			{
				best = d;
				hit = o;
			}
		}
		return hit;
	}

	// ---- joined objects (roads) ----

	/// <summary>Which neighbours of cell x, y hold the same object: up 1, right 2, down 4, left 8 (0: none).</summary>
	public static int GetWayID(int id, int x, int y)
	{
		int way = 0;
		way |= IsObjectAt(id, x, y - 1) ? 1 : 0;
		way |= IsObjectAt(id, x + 1, y) ? 2 : 0;
		way |= IsObjectAt(id, x, y + 1) ? 4 : 0;
		way |= IsObjectAt(id, x - 1, y) ? 8 : 0;
		return way;
	}

	/// <summary>The joined objects at x, y and beside it choose their shape again.</summary>
	public static void ReloadWay(int id, int x, int y)
	{
		int[] dx = { 0, 0, 1, 0, -1 };
		int[] dy = { 0, -1, 0, 1, 0 };
		for (int i = 0; i < dx.Length; i++)
		{
			MapObject o = GetCell(x + dx[i], y + dy[i]).mapObject;
			if (o != null && o.id == id)
			{
				o.reloadFlag = true;
			}
		}
	}

	private static bool IsObjectAt(int id, int x, int y)
	{
		MapObject o = GetCell(x, y).mapObject;
		return o != null && o.id == id;
	}

	// ---- prettiness ----

	public static int GetPrettyValue(int type)
	{
		return type >= 0 && type < prettyValue.Length ? prettyValue[type] : 0;
	}

	public static void PrettyValueAdd(MapObject mapObject)
	{
		AddPretty(mapObject, 1);
	}

	public static void PrettyValueSub(MapObject mapObject)
	{
		AddPretty(mapObject, -1);
	}

	private static void AddPretty(MapObject mapObject, int sign)
	{
		if (mapObject == null || mapObject.templateData == null)
		{
			return;
		}
		int type = mapObject.templateData.pretty_type;
		if (type >= 0 && type < prettyValue.Length)
		{
			prettyValue[type] += sign * mapObject.templateData.pretty_value;
		}
	}

	// ---- windows and effects ----

	/// <summary>Opens the world select (airship or moving an object to another world).</summary>
	public static void WorldSelectOpen(WorldSelect.Mode mode, Action finished = null)
	{
		if (sharedInstance == null || sharedInstance.worldSelectPrefab == null)
		{
			if (finished != null)
			{
				finished();
			}
			return;
		}
		GameObject go = Instantiate(sharedInstance.worldSelectPrefab) as GameObject;
		UICamera uiCamera = UICamera.FindCameraForLayer(0);
		go.transform.parent = uiCamera != null ? uiCamera.transform : sharedInstance.transform;
		go.transform.localPosition = new Vector3(0f, 0f, -100f);
		go.transform.localScale = Vector3.one;
		CameraController.bFlag = false;
		go.GetComponent<WorldSelect>().Init(mode, finished);
	}

	/// <summary>Shows the coins and experience gained (or spent) at a map position.</summary>
	public void GetCoinXP(Vector3 pos, int money, int exp)
	{
		ShowGain(pos, new string[] { "Coin", "Exp" }, new int[] { money, exp });
	}

	/// <summary>Shows the coins, experience, tickets and ticket pieces gained at a position.</summary>
	public void GetCoinXpTicketAndPiece(Vector3 pos, int money, int exp, int ticket, int ticketPiece)
	{
		Vector3 local = transform.worldToLocalMatrix.MultiplyPoint3x4(pos);
		ShowGain(local, new string[] { "Coin", "Exp", "Ticket", "TicketPiece" }, new int[] { money, exp, ticket, ticketPiece });
	}

	private void ShowGain(Vector3 pos, string[] names, int[] values)
	{
		GameObject go = new GameObject("GetCoinXP");
		go.layer = TalroraDirector.LayerSetting.Game;
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(pos.x, pos.y + 64f, -30f);
		int line = 0;
		for (int i = 0; i < names.Length; i++)
		{
			if (values[i] == 0)
			{
				continue;
			}
			GameObject child = new GameObject(names[i]);
			child.layer = go.layer;
			child.transform.parent = go.transform;
			child.transform.localPosition = new Vector3(0f, -24f * line++, 0f);
			child.AddComponent<UILabel>().text = (values[i] > 0 ? "+" : "") + values[i];
		}
		StartCoroutine(RiseAndVanish(go));
	}

	private IEnumerator RiseAndVanish(GameObject go)
	{
		float time = 0f;
		while (time < 1.5f && go != null)
		{
			go.transform.localPosition += new Vector3(0f, 32f * Time.deltaTime, 0f);
			time += Time.deltaTime;
			yield return null;
		}
		if (go != null)
		{
			Destroy(go);
		}
	}

	/// <summary>The magic watering can's effect over a planter.</summary>
	public void CreateMagicWateringCan(Transform parent)
	{
		if (magicWateringCanPrefab == null)
		{
			return;
		}
		GameObject go = Instantiate(magicWateringCanPrefab) as GameObject;
		go.name = "MagicWateringCan";
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(0f, 0f, -1f);
		GameObjectUtil.SetLayerRecursively(go.transform, TalroraDirector.LayerSetting.Game);
	}

	// ---- planters all at once ----

	/// <summary>Harvests every bloomed flower of this world.</summary>
	public IEnumerator HarvestAll()
	{
		foreach (MapObject o in GetMapObjectFromTypeAndState(MapObjectInfo.Type.Planter, MapObjectPutList.State.BlowFlower))
		{
			if (o != null && o.state == MapObjectPutList.State.BlowFlower)
			{
				o.SelectObject();
				yield return null;
			}
		}
		harvestFlg = true;
	}

	/// <summary>Harvests every flower of this world, rushing the growing ones with tickets while they last.</summary>
	public IEnumerator ForceHarvestAll()
	{
		foreach (MapObject o in GetMapObjectFromType(MapObjectInfo.Type.Planter))
		{
			if (o == null || (o.state == MapObjectPutList.State.GrowFlower && !o.PaymentHarvest()))
			{
				continue;
			}
			// a rushed flower blooms on its next frame
			for (int frame = 0; frame < 10 && o != null && o.state == MapObjectPutList.State.GrowFlower; frame++)
			{
				yield return null;
			}
			if (o != null && o.state == MapObjectPutList.State.BlowFlower)
			{
				o.SelectObject();
				yield return null;
			}
		}
		harvestFlg = true;
	}

	/// <summary>Sows the seed in every empty planter of this world while the player can pay.</summary>
	public IEnumerator BuySeedAll(tm_seed_info_list itemInfo, bool bUseMagicCan)
	{
		foreach (MapObject o in GetMapObjectFromTypeAndState(MapObjectInfo.Type.Planter, MapObjectPutList.State.WaitFlower))
		{
			roc_player_info player = GameDataManager.PlayerInfo;
			if (itemInfo.payment > 0 ? player.total_ticket < itemInfo.payment : player.money < itemInfo.price)
			{
				break;
			}
			if (o != null && o.state == MapObjectPutList.State.WaitFlower)
			{
				o.BuySeed(itemInfo, bUseMagicCan && player.ticket_piece > 0);
				yield return null;
			}
		}
	}
}
