using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ガチャリストのセーブデータを管理するクラス
/// </summary>
public class GachaList : ILocalSaveData<ArrayList>
{
	/// <summary>
	/// ガチャ情報のセーブデータ
	/// </summary>
	private class Item
	{
		public uint templateId;
	}
	
	/// <summary>
	/// ガチャ情報リスト
	/// </summary>
	private List<Item> items;
	
	/// <summary>
	/// 初期化
	/// </summary>
	public GachaList()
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
			hash["templateId"] = item.templateId;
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
			
			if (hash.ContainsKey("templateId"))
			{
				item.templateId = uint.Parse(hash["templateId"].ToString());
			}
			items.Add(item);
		}
	}
	
	/// <summary>
	/// ガチャリストを更新する
	/// </summary>
	/// <param name='ids'>
	/// Ids.
	/// </param>
	public void SetIds(uint[] ids)
	{
		// Replaces the stored list wholesale. The order of ids is kept, and GetIds returns them in
		// that order.
		items.Clear();
		foreach (uint id in ids)
		{
			Item item = new Item();
			item.templateId = id;
			items.Add(item);
		}
	}
	
	/// <summary>
	/// ガチャリストを取得する
	/// </summary>
	/// <returns>
	/// The ids.
	/// </returns>
	public uint[] GetIds()
	{
		uint[] ids = new uint[items.Count];

		for (int i = 0; i < items.Count; i++)
		{
			ids[i] = items[i].templateId;
		}
		
		return ids;
	}
	
	/// <summary>
	/// 引数のガチャリストが全て保存済みのガチャリストにある場合はfalseを返す
	/// </summary>
	/// <returns>
	/// The new gacha.
	/// </returns>
	/// <param name='ids'>
	/// Ids.
	/// </param>
	public bool IsNewGacha(uint[] ids)
	{
		// Returns true as soon as one id has no stored match, which is when i runs off the end. An
		// empty ids array returns false. Example: stored {1,2} and ids {2,3} gives true, because 3
		// is missing.
		foreach (uint id in ids)
		{
			int i = 0;
			for (; i < items.Count; i++)
			{
				if (items[i].templateId == id)
				{
					break;
				}
			}
			if (i == items.Count)
			{
				return true;
			}
		}
		return false;
	}
}
