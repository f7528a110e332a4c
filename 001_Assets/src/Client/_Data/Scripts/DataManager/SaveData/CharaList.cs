/*
 * Keeps per-template tap counts as id/count pairs, plus a running total of all taps stored under
 * the reserved id -1, and converts them to and from an ArrayList of Hashtables for saving.
 * AddTapCount raises the total before the template's own count. Reads return the first matching
 * entry's count, or 0 when no entry exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラタップ回数のセーブデータを管理するクラス
/// </summary>
public class CharaList : ILocalSaveData<ArrayList>
{
    /// <summary>
    /// キャラタップ情報のセーブデータ
    /// </summary>
    private class Item
    {
        public int templateId;
        public int tapCount;
    }

    /// <summary>
    /// キャラタップ情報リスト
    /// </summary>
    private List<Item> items;
    /// <summary>
    /// Reserved id for the entry that holds the total of all taps; it sits in the same list as real
    /// template entries and is saved and loaded like them.
    /// </summary>
    private readonly int allTemplateId = -1;

    /// <summary>
    /// 初期化
    /// </summary>
    public CharaList()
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
            hash["tapCount"] = item.tapCount;
            list.Add(hash);
        }

        return list;
    }

    /// <summary>
    /// セーブデータからの解凍
    /// </summary>
    /// <param name="list"></param>
    public void Unpack(ArrayList list)
    {
        // Replaces the current entries; a missing key leaves that field 0, and int.Parse throws
        // when a value's text isn't an integer.
        items.Clear();

        foreach (Hashtable hash in list)
        {
            Item item = new Item();

            if (hash.ContainsKey("templateId"))
            {
                item.templateId = int.Parse(hash["templateId"].ToString());
            }
            if (hash.ContainsKey("tapCount"))
            {
                item.tapCount = int.Parse(hash["tapCount"].ToString());
            }
            items.Add(item);
        }
    }

    private void AddItem(int templateId)
    {
        Item item = new Item();
        item.templateId = templateId;
        item.tapCount = 1;
        items.Add(item);
    }
    /// <summary>
    /// Raises the total first, then the template's own count, creating either entry with count 1 on
    /// first use. Example: two taps on id 5 from empty leave {-1:2, 5:2}.
    /// </summary>
    public void AddTapCount(int templateId)
    {
        AddTapCountAll();

        foreach (Item item in items)
        {
            if (item.templateId == templateId)
            {
                item.tapCount++;
                return;
            }
        }

        AddItem(templateId);
    }

    private void AddTapCountAll()
    {

        foreach (Item item in items)
        {
            if (item.templateId == allTemplateId)
            {
                item.tapCount++;
                return;
            }
        }

        AddItem(allTemplateId);
    }

    public int GetTapCount(int templateId)
    {
        foreach (Item item in items)
        {
            if (item.templateId == templateId)
            {
                return item.tapCount;
            }
        }
        return 0;
    }

    /// <summary>
    /// Sets matching entries to 0 but keeps them, and leaves the total under -1 unchanged; an
    /// unknown id does nothing.
    /// </summary>
    public void ResetTapCount(int templateId)
    {
        foreach (Item item in items)
        {
            if (item.templateId == templateId)
            {
                item.tapCount = 0;
            }
        }
    }
    public void ResetTapCountAll()
    {
        foreach (Item item in items)
        {
            if (item.templateId == allTemplateId)
            {
                item.tapCount = 0;
            }
        }
    }

    /// <summary>
    /// Returns the total kept under -1, or 0 before any tap has been recorded.
    /// </summary>
    public int GetTapCountAll()
    {
        foreach (Item item in items)
        {
            if (item.templateId == allTemplateId)
            {
                return item.tapCount;
            }
        }
        return 0;
    }

}
