/*
 * Records, per quest template id, whether its production has been shown, and converts these
 * records to and from an ArrayList of Hashtables. SetShowProduction only ever turns the flag on,
 * adding an entry for an unknown id. IsShowProduction is true only when a matching entry has the
 * flag set, so an unknown id reads as false.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// クエストリストのセーブデータを管理するクラス
/// </summary>
public class QuestList : ILocalSaveData<ArrayList>
{
	/// <summary>
	/// クエスト情報のセーブデータ
	/// </summary>
	private class Item
	{
		public int templateId;
		public bool showProduction;
	}
	
	/// <summary>
	/// クエスト情報リスト
	/// </summary>
	private List<Item> items;
	
	/// <summary>
	/// 初期化
	/// </summary>
	public QuestList()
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
			hash["showProduction"] = item.showProduction;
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
				item.templateId = int.Parse( hash["templateId"].ToString());
			}
			// bool.Parse accepts "true" or "false" text in any letter case and throws on anything
			// else; a missing key leaves the flag false.
			if (hash.ContainsKey("showProduction"))
			{
				item.showProduction = bool.Parse(hash["showProduction"].ToString());
			}
			items.Add(item);
		}
	}
	
	/// <summary>
	/// 演出表示設定を取得する
	/// </summary>
	public bool IsShowProduction(int templateId)
	{
		foreach (Item item in items)
		{
			if (item.templateId == templateId && item.showProduction == true)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 演出表示設定をセットする
	/// </summary>
	public void SetShowProduction(int templateId)
	{
		// Updates the first matching entry in place, so repeated calls for one id add no
		// duplicates.
		foreach (Item item in items)
		{
			if (item.templateId == templateId)
			{
				item.showProduction = true;
				return;
			}
		}
		
		Item newItem = new Item();
		newItem.templateId = templateId;
		newItem.showProduction = true;
		items.Add(newItem);
	}
}
