/*
 * Keeps the client-side list of placed map items and a per-template warehouse count. Load turns
 * each server list held by GameDataManager into Item entries and unpacks each packed position into
 * world, gridX and gridY. Lookups, build counts and notification checks then scan items.
 * MapObjectWarehouseList is rebuilt from BackObjectList. Call MapObjectPutList.Init before Load,
 * because decorations is only created there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public static class MapObjectPutList
{
	/// <summary>
	/// Item.state stores these values as ints. The Set* methods assign raw numbers that match these
	/// positions: 1 Building, 3 ShopSale, 4 ShopSales, 5 WaitFlower, 6 GrowFlower.
	/// </summary>
	public enum State
	{
		None,
		
		Building,
		BuildCompletion,
		
		ShopSale,
		ShopSales,
		
		WaitFlower,
		GrowFlower,
		BlowFlower,
		DeadFlower,
		
		ShowNews,
	}
	
	public enum Type {
		Object,
	}
	
	[Serializable]
	public class Item {
		public int index;
		public int type;
		public int templateId;
		public int rotate;
		public int world;
		public int gridX;
		public int gridY;
		public int state;
		public long startTime;
		public long endTime;
		public long deadTime;
		public int flowerId;
		public uint decorationId;
		
		/// <summary>
		/// Not serialized and not copied by Copy, so a copy starts with bDirty false.
		/// </summary>
		[NonSerialized]
		public bool bDirty;
		
		public int itemIndex {
			// Packs the position the same way the Set* methods unpack item_index_x_y. For example,
			// world 2, x 5, y 7 gives 0x02005007. gridX and gridY must stay below 4096 so their
			// bits don't overlap.
			get { return (world << 24) | (gridX << 12) | gridY; }
		}
		
		public Item Copy()
		{
			return new Item() {
				index = this.index,
				type = this.type,
				templateId = this.templateId,
				rotate = this.rotate,
				world = this.world,
				gridX = this.gridX,
				gridY = this.gridY,
				state = this.state,
				startTime = this.startTime,
				endTime = this.endTime,
				deadTime = this.deadTime,
				flowerId = this.flowerId,
				decorationId = this.decorationId,
			};
		}
		
		public bool IsPlanter {
			get {
				// Tests bits 16–23 of templateId: 0x110005 is a planter, 0x120005 is not.
				return (this.templateId & 0xff0000) == 0x110000;
			}
		}
	}
	
	public class Decoration
	{
		public int item_template_id;
	}

	/// <summary>
	/// The static constructor creates this list so it can be used before Init; Init replaces it
	/// with an empty list.
	/// </summary>
	public static List<Item> items { get; private set; }
	
	private static List<Decoration> decorations;
	
	static MapObjectPutList () {
		items = new List<Item>();
	}
	
	public static void Init () {
		items = new List<Item>();
		decorations = new List<Decoration>();
	}
	
	/// <summary>
	/// Load only appends, except for planters, which LoadPlanterList clears first. Call Init before
	/// reloading, or the other entries are added twice.
	/// </summary>
	public static void Load()
	{
		LoadDecorationList();
		LoadHouseList();
		
		LoadPlanterList();
		LoadPuzzleList();
		
		LoadShopList();
		
		LoadObjectList();
	}
	
	public static void LoadShopList () {
		var shopList = Talrora.GameDataManager.ShopList; 
		var itemList = shopList.roc_shop_info;
			for (int i = 0; i < itemList.Length; i++) {
				AddShopInfo (itemList [i]);
			}
	}
	
	public static void LoadHouseList () {
		var list = Talrora.GameDataManager.HouseList; 
		var itemList = list.roc_house_info;
		for (int i = 0; i < itemList.Length; i++) {
			AddHouseInfo (itemList [i]);
		}
	}
	
	public static void LoadObjectList () {
		var list = Talrora.GameDataManager.ObjectList; 
		var itemList = list.roc_object_info;
		for (int i = 0; i < itemList.Length; i++) {
			AddObjectInfo (itemList [i]);
		}
	}
	
	public static void LoadPlanterList () {
		RemovePlanterList ();
		var list = Talrora.GameDataManager.PlanterList; 
		var itemList = list.roc_planter_info;
		for (int i = 0; i < itemList.Length; i++) {
			AddPlanterInfo (itemList [i]);
		}
	}
	
	public static void RemovePlanterList () {
		// Matching planters are collected first, because removing from items while iterating over
		// it with foreach would throw.
		List<Item> planters = new List<Item> ();
		foreach (var i in items) {
			if (!i.IsPlanter) {
				continue;
			}

			planters.Add (i);
		}
		
		foreach (var i in planters) {
			RemoveItem(i);
		}
		planters=null;		
	}
	
	public static void LoadPuzzleList () {
		var list = Talrora.GameDataManager.PuzzleList; 
		var itemList = list.roc_puzzle_info;
		for (int i = 0; i < itemList.Length; i++) {
			AddPuzzleInfo (itemList [i]);
		}
	}
	
	public static Item[] ToArray () {
		return items.ToArray ();
	}
	
	public static Decoration[] DecorationToArray () {
		return decorations.ToArray ();
	}
	
	public static void AddItem (Item item) {
		items.Add (item);
	}
	
	public static void AddShopInfo (Talrora.Net.shop_info info) {
		items.Add (SetShopInfo (info));
	}

	public static Item SetShopInfo (Talrora.Net.shop_info info) {
		Item item=new Item ();
		item.templateId = (int)info.item_template_id;
		// item_index_x_y holds the world in bits 24–31, gridX in bits 12–23 and gridY in bits
		// 0–11.
		item.world  = (int)((info.item_index_x_y >> 24) & 0xff);
		item.gridX = (int)((info.item_index_x_y >> 12) & 0xfff);
		item.gridY = (int)(info.item_index_x_y & 0xfff);
		item.rotate = info.way_type;
		item.startTime = info.start_time;
		// end_time is a duration added to start_time. Status 1 means Building. Otherwise the state
		// is ShopSale while endTime is still ahead of server time and ShopSales once it is
		// reached. For example, start 1000 and duration 600 give endTime 1600, so at time 1500 the
		// state is 3 and at 1600 it is 4.
		item.endTime = info.start_time + info.end_time;
		if (info.status == 1) {
			item.state = 1;
		} else if (item.endTime > MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime())
		{
			item.state = 3;
		}
		else
		{
			item.state = 4;
		}
		return item;
	}
	
	public static void AddHouseInfo (Talrora.Net.house_info info) {
		items.Add (SetHouseInfo (info));
	}

	public static Item SetHouseInfo (Talrora.Net.house_info info) {
		return new Item() {
			templateId = (int)info.item_template_id,
			world = (int)((info.item_index_x_y >> 24) & 0xff),
			gridX = (int)((info.item_index_x_y >> 12) & 0xfff),
			gridY = (int)(info.item_index_x_y & 0xfff),
			rotate = info.way_type,
			decorationId=info.decoration_id,
		};
	}
	
	public static void AddObjectInfo (Talrora.Net.object_info info) {
		items.Add (SetObjectInfo (info));
	}

	public static Item SetObjectInfo (Talrora.Net.object_info info) {
		Item item=new Item ();
		item.templateId = (int)info.item_template_id;
		item.world = (int)((info.item_index_x_y >> 24) & 0xff);
		item.gridX = (int)((info.item_index_x_y >> 12) & 0xfff);
		item.gridY = (int)(info.item_index_x_y & 0xfff);
		item.rotate = info.way_type;
		item.startTime = info.start_time;
		item.endTime = info.start_time + info.end_time;
		// Any status other than 1 leaves state at 0, which is None.
		if (info.status == 1) {
			item.state = 1;
		}
		return item;
	}
	
	public static void AddPlanterInfo (Talrora.Net.planter_info info) {
		items.Add (SetPlanterInfo (info));
	}

	public static Item SetPlanterInfo (Talrora.Net.planter_info info) {
		Item item=new Item ();
		item.templateId = (int)info.item_template_id;
		item.world = (int)((info.item_index_x_y >> 24) & 0xff);
		item.gridX = (int)((info.item_index_x_y >> 12) & 0xfff);
		item.gridY = (int)(info.item_index_x_y & 0xfff);
		// Status 3 becomes GrowFlower; every other status becomes WaitFlower.
		switch (info.status) {
		case 3:
			item.state = 6;
			break;
		default:
			item.state = 5;
			break;
		}
		
		item.flowerId = (int)info.seed_id;
		item.startTime = info.start_time;
		item.endTime = item.startTime + info.end_time;
		// The times chain from one to the next. For example, start 100, end 50 and dead 30 give
		// endTime 150 and deadTime 180.
		item.deadTime = item.endTime + info.dead_time;
		item.rotate = info.way_type;
		return item;
	}
	
	public static void AddPuzzleInfo (Talrora.Net.puzzle_info info) {
		items.Add (SetPuzzleInfo (info));
	}

	public static Item SetPuzzleInfo (Talrora.Net.puzzle_info info) {
		return new Item() {
			templateId = (int)info.item_template_id,
			world = (int)((info.item_index_x_y >> 24) & 0xff),
			gridX = (int)((info.item_index_x_y >> 12) & 0xfff),
			gridY = (int)(info.item_index_x_y & 0xfff),
			rotate = info.way_type,
		};
	}
	
	/// <summary>
	/// Removes by reference. Item does not override Equals here, so only that exact instance is
	/// removed.
	/// </summary>
	public static void RemoveItem (Item item) {
		items.Remove (item);
	}
	
	/// <summary>
	/// Returns the first item whose packed position matches itemIndex, or null when there is none.
	/// </summary>
	public static Item GetItemFromIndex (int itemIndex) {
		var list = items.Where(p=>p.itemIndex == itemIndex).ToArray();
		if(list.Length <= 0 ) {
			return null;
		}
		
		return list[0];
	}
	
	/// <summary>
	/// Counts copies of itemID on the map and in the warehouse, and adds the count for its
	/// next_item_template_id by recursion. The recursion ends at id 0 or an unknown id. For
	/// example, with A→B, two A placed, one B placed and one A in the warehouse, B gives 1 and A
	/// gives 1+2+1=4.
	/// </summary>
	public static int GetItemBuildCount (int itemID) {
		if (itemID == 0) {
			return 0;
		}
		
		var info  = MapObjectInfo.GetItemFromID (itemID);
		if(info == null) {
			return 0;
		}

		int count = GetItemBuildCount (info.next_item_template_id);
		
		foreach (var i in items) {
			if (itemID != i.templateId) {
				continue;
			}
			
			count++;
		}
		
		var warehouseItem = MapObjectWarehouseList.GetItemFromID (itemID);
		if (warehouseItem != null) {
			count += warehouseItem.item_count;
		}
		
		return count;
	}
	
	public static void LoadDecorationList () {
		var list = Talrora.GameDataManager.DecorationList;
		var itemList = list.roc_decoration_info;
		for(int i=0; i<itemList.Length; i++) {
			var item=new Decoration();
			item.item_template_id = (int)itemList[i].item_template_id;
			decorations.Add(item);
		}
	}
	
	public static void AddDecoration (Decoration deco) {
		decorations.Add(deco);
	}
	
	/// <summary>
	/// Id 0 is treated as owned. Any other id must be in decorations.
	/// </summary>
	public static bool GetDecoration (int decoID) {
		if (decoID == 0) {
			return true;
		}
		
		foreach (var i in decorations) {
			if (i.item_template_id == decoID) {
				return true;
			}
		}
		return false;
	}
	
	public static Item[] GetItemsWithId (int template_id) {
		return items.Where (p => p.templateId == template_id).ToArray ();
	}
	
	/// <summary>
	/// Returns items whose template is any of the ids from GetItemIncludeLevelup, or an empty array
	/// when that call returns null.
	/// </summary>
	public static Item[] GetItemsWithIdIncludeLvup (int template_id) {
		var infos= MapObjectInfo.GetItemIncludeLevelup(template_id);
		if(infos == null) {
			return new Item[0];
		}
		
		return items.Where (p => {
			foreach(var info in infos) {
				if (info.ID == p.templateId) {
					return true;
				}
			}
			return false;
		}).ToArray ();
	}

	public static bool IsNotify(int world)
	{
		for (int i = 0; i < items.Count; ++i)
		{
			if (IsNotifyByIndex(world, i))
			{
				return true;
			}
		}

		return false;
	}

	//特定位置にある家具に通知表示があるかを調べる(完成、花開花)
	public static bool IsNotifyByIndex(int world, int itemIndex)
	{
		// An index past the end gives false rather than throwing.
		if (itemIndex >= items.Count)
		{
			return false;
		}
		var item = items[itemIndex];

		if (world != item.world)
		{
			return false;
		}

		// An item needs a notice when it is a bloomed flower or a building that is complete. A
		// growing flower or a building also counts once its endTime has reached server time.
		if (item.state == (int)State.BlowFlower)
		{
			return true;
		}
		else if (item.state == (int)State.GrowFlower && item.endTime <= MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime())
		{
			return true;
		}

		if (item.state == (int)State.BuildCompletion)
		{
			return true;
		}
		else if (item.state == (int)State.Building && item.endTime <= MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime())
		{
			return true;
		}

		return false;
	}

	public static bool IsExistInWorld(int world)
	{
		for (int i = 0; i < items.Count; ++i)
		{
			if (items[i].world == world)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns a new list. Changing it does not change items, though the Item objects in it are
	/// shared.
	/// </summary>
	public static List<Item> GetItemWithState (State state) {
		List<Item> resultItems = new List<Item> ();
		
		foreach(var item in items) {
			if(item.state == (int)state) {
				resultItems.Add (item);
			}
		}

		return resultItems;
	}
}

public static class MapObjectWarehouseList
{
	public class Item {
		public int item_template_id;
		public int item_count;
	}

	private static List<Item> items;
	
	static MapObjectWarehouseList () {
		items = new List<Item>();
	}
	
	public static void Init () {
		items = new List<Item>();
	}
	
	/// <summary>
	/// An unknown id gets a new entry with count 1; a known id has its count raised by one.
	/// </summary>
	public static void AddWarehouse(int itemID)
	{
		var item = GetItemFromID (itemID);
		if (item == null) {
			Item newItem=new Item();
			newItem.item_template_id = itemID;
			newItem.item_count = 1;
			items.Add(newItem);
		}
		else {
			item.item_count++;
		}
		return;
	}
	
	public static Item GetItemFromID (int itemID) {
		foreach (var i in items) {
			if (i.item_template_id == itemID) {
				return i;
			}
		}
		return null;
	}
	
	public static Item[] ToArray () {
		return items.ToArray();
	}
	
	public static void Load () {
		LoadWarehouseList();
	}
	
	public static void LoadWarehouseList () {
		// Init runs first, so reloading replaces the warehouse list instead of appending to it.
		Init();
		var list = Talrora.GameDataManager.BackObjectList;
		var itemList = list.roc_back_object_info;
		for(int i=0; i<itemList.Length; i++) {
			var item=new Item();
			item.item_template_id = (int)itemList[i].item_template_id;
			item.item_count = itemList[i].count;
			items.Add(item);
		}
	}
	
	public static void RemoveItem (Item item) {
		items.Remove(item);
	}
}
