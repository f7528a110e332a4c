using System;
using System.Collections.Generic;
using Talrora.Net;

/// <summary>
/// The object catalogue: what every map object (shop, planter, house, carpet, decoration) is, from the master data tm_object_info.
/// </summary>
public static class MapObjectInfo
{
	/// <summary>The kind of a map object.</summary>
	public enum Type
	{
		Decoration,
		Planter,
		Shop,
		Carpet,
		Roof,
	}

	/// <summary>Where an object may be put.</summary>
	public enum PutablePlace
	{
		Land,
		Water,
		Amphibious,
	}

	/// <summary>What a planter boosts (Item.boostType; Item.boostValue is the percentage).</summary>
	public static class Boost_Type
	{
		public const int GROW_TIME_DOWN = 1;
		public const int NOT_DEAD = 2;
		public const int EXP_UP = 3;
		public const int MONEY_UP = 4;
	}

	/// <summary>One object of the catalogue (a row of tm_object_info).</summary>
	public class Item
	{
		public int ID;
		public Type Type;
		public string File;
		public int GridWidth = 1;
		public int GridHeight = 1;
		public PutablePlace Place;
		public bool IsConcatenation;
		public int CoinPrice;
		public int PayPrice;
		public int BuildTime;
		public int BuildXP;
		public int end_payment;
		public int get_time;
		public int get_money;
		public int get_exp;
		public int get_now_payment;
		public int boostType;
		public int boostValue;
		public int set_max = 999;
		public int sell_flag;
		public int back_flag;
		public int way_type;
		public int next_item_template_id;
		public int character_id;
		public int pretty_type;
		public int pretty_value;

		/// <summary>A carpet that joins its neighbours: characters walk on it, also over water.</summary>
		public bool IsRoad
		{
			get { return this.IsConcatenation && this.Type == Type.Carpet; }
		}
	}

	/// <summary>The catalogue entry of that template id, or null.</summary>
	public static Item GetItemFromID(int id)
	{
		if (TalroraApp.SharedInstance == null || TalroraApp.SharedInstance.ItemTemplateManager == null)
		{
			return null;
		}
		tm_object_info table = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_object_info>();
		return table != null ? table.GetFromID(id) : null;
	}

	/// <summary>The entry of that id and its level-ups (next_item_template_id, in order), or null for an unknown id.</summary>
	public static Item[] GetItemIncludeLevelup(int id)
	{
		List<Item> chain = new List<Item>();
		for (Item item = GetItemFromID(id); item != null && !chain.Contains(item); item = GetItemFromID(item.next_item_template_id))
		{
			chain.Add(item);
		}
		return chain.Count > 0 ? chain.ToArray() : null;
	}
}
