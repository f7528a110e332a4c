/*
 * Holds a log of received presents, each with a target player id and name, ticket, money,
 * experience and item amounts and a time value, and converts it to and from an ArrayList of
 * Hashtables keyed by the field names. AddPresentLog appends new entries at the end and drops the
 * oldest once 16 are held. The list field is public and GetList returns that same live instance,
 * so callers can change entries directly.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プレゼント受取ログのセーブデータを管理するクラス
/// </summary>
public class PresentLog : ILocalSaveData<ArrayList>
{
	/// <summary>
	/// プレゼント受取ログのセーブデータ
	/// </summary>
	public class Item
	{
		public uint target_player_id;
		public string target_name;
		public uint get_ticket;
		public uint get_money;
		public uint get_exp;
		public uint get_item_template_id;
		public short get_item_count;
		public int get_time;
	}
	
	/// <summary>
	/// プレゼント受取ログリスト
	/// </summary>
	public List<Item> items;
	
	/// <summary>
	/// 初期化
	/// </summary>
	public PresentLog()
	{
		items = new List<Item>();
	}
	
	/// <summary>
	/// セーブデータへの変換
	/// </summary>
	public ArrayList Pack()
	{
		ArrayList list = new ArrayList();
		
		foreach (Item item in items)
		{
			Hashtable hash = new Hashtable();
			
			hash["target_player_id"] = item.target_player_id;
			hash["target_name"] = item.target_name;
			hash["get_ticket"] = item.get_ticket;
			hash["get_money"] = item.get_money;
			hash["get_exp"] = item.get_exp;
			hash["get_item_template_id"] = item.get_item_template_id;
			hash["get_item_count"] = item.get_item_count;
			hash["get_time"] = item.get_time;
			
			list.Add(hash);
		}
		
		return list;
	}
	
	/// <summary>
	/// セーブデータからの解凍
	/// </summary>
	/// <param name='list'>
	/// List.
	/// </param>
	public void Unpack(ArrayList list)
	{
		// Clears the log, then rebuilds it in saved order; absent keys leave defaults (0 or null),
		// and Parse throws when a value's text doesn't fit the field's type, such as a
		// get_item_count outside the short range.
		items.Clear();
		
		foreach (Hashtable hash in list)
		{
			Item item = new Item();
			
			if (hash.ContainsKey("target_player_id"))
			{
				item.target_player_id = uint.Parse(hash["target_player_id"].ToString());
			}
			
			if (hash.ContainsKey("target_name"))
			{
				item.target_name = hash["target_name"].ToString();
			}
			
			if (hash.ContainsKey("get_ticket"))
			{
				item.get_ticket = uint.Parse(hash["get_ticket"].ToString());
			}
			
			if (hash.ContainsKey("get_money"))
			{
				item.get_money = uint.Parse(hash["get_money"].ToString());
			}
			
			if (hash.ContainsKey("get_exp"))
			{
				item.get_exp = uint.Parse(hash["get_exp"].ToString());
			}
			
			if (hash.ContainsKey("get_item_template_id"))
			{
				item.get_item_template_id = uint.Parse(hash["get_item_template_id"].ToString());
			}
			
			if (hash.ContainsKey("get_item_count"))
			{
				item.get_item_count = short.Parse(hash["get_item_count"].ToString());
			}
			
			if (hash.ContainsKey("get_time"))
			{
				item.get_time = int.Parse(hash["get_time"].ToString());
			}
			
			this.items.Add(item);
		}
	}
	
	/// <summary>
	/// Keeps the log at 16 entries by removing index 0 before appending: with 16 stored, a new
	/// entry shifts every entry down one and lands at index 15. The parameter order differs from
	/// the field order, with get_time second and target_name third.
	/// </summary>
	public void AddPresentLog(uint target_player_id, int get_time, string target_name, uint get_ticket, uint get_money, uint get_exp, uint get_item_template_id, short get_item_count)
	{
		if( this.items.Count >= 16 )
		{
			this.items.Remove( this.items[0] );
		}

		Item add_item = new Item();
		
		add_item.target_player_id = target_player_id;
		add_item.target_name = target_name;
		add_item.get_ticket = get_ticket;
		add_item.get_money = get_money;
		add_item.get_exp = get_exp;
		add_item.get_item_template_id = get_item_template_id;
		add_item.get_item_count = get_item_count;
		add_item.get_time = get_time;
		
		this.items.Add(add_item);
	}

	public List<Item> GetList()
	{
		return items;
	}
	
	/// <summary>
	/// Indexes the list directly, so an index outside 0 to GetItemCount()-1 throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public Item GetItem( int index )
	{
		return items[index];
	}
	
	public int GetItemCount()
	{
		return items.Count;
	}
}
