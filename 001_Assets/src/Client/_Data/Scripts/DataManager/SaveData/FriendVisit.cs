using System.Collections;
using System.Collections.Generic;

/// <summary>
/// フレンド訪問のセーブデータを管理するクラス
/// </summary>
public class FriendVisit : ILocalSaveData<ArrayList>
{
	/// <summary>
	/// フレンド訪問のセーブデータ
	/// </summary>
	private class Item
	{
		public uint playerId;
	}
	
	/// <summary>
	/// フレンド訪問リスト
	/// </summary>
	private List<Item> items;
	
	/// <summary>
	/// 初期化
	/// </summary>
	public FriendVisit()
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
			
			hash["playerId"] = item.playerId;
			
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
		items.Clear();
		
		foreach (Hashtable hash in list)
		{
			Item item = new Item();
			
			if (hash.ContainsKey("playerId"))
			{
				// A missing key leaves playerId at 0. A value outside the uint range throws,
				// leaving items with only the entries read so far, since they were cleared first.
				item.playerId = uint.Parse(hash["playerId"].ToString());
			}
			
			this.items.Add(item);
		}
	}
	
	/// <summary>
	/// 引数のplayerIdをリストに追加する
	/// </summary>
	/// <param name='player_id'>
	/// Player_id.
	/// </param>
	public void Add( uint player_id )
	{
		// The linear scan keeps player ids unique. Adding an id that is already present does
		// nothing.
		foreach (Item search in items)
		{
			// 既に届が存在していたら何もしない
			if (search.playerId == player_id)
			{
				return;
			}
		}

		// リストに無い場合は、追加する
		Item add_item = new Item();
		add_item.playerId = player_id;
		this.items.Add( add_item );
	}

	
	/// <summary>
	/// 引数のPlayerIdが存在していたら、trueを返す
	/// </summary>
	/// <returns>
	/// The visit.
	/// </returns>
	/// <param name='player_id'>
	/// Player_id.
	/// </param>
	public bool IsVisit( uint player_id )
	{
		foreach (Item search in items)
		{
			// 届が存在していたら、trueを返す
			if (search.playerId == player_id)
			{
				return true;
			}
		}
		
		return false;
	}
}
