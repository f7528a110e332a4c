/*
 * check clears add and delete, then fills add with ids only in after and delete with ids only in
 * before; toUIntList unboxes either list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 2つのIDリストの差分 (add:新しく増えたもの / delete:無くなったもの)
/// </summary>
public class Difference
{
	public ArrayList add = new ArrayList();
	public ArrayList delete = new ArrayList();

	/// <summary>
	/// before から after への差分を取る
	/// </summary>
	public void check(uint[] before, uint[] after)
	{
		add.Clear();
		delete.Clear();
		foreach (uint id in after)
		{
			// A repeated id in after that is missing from before is added once per repeat.
			if (Array.IndexOf(before, id) < 0)
			{
				add.Add(id);
			}
		}
		foreach (uint id in before)
		{
			if (Array.IndexOf(after, id) < 0)
			{
				delete.Add(id);
			}
		}
	}

	public static List<uint> toUIntList(ArrayList list)
	{
		List<uint> ret = new List<uint>();
		foreach (object id in list)
		{
			ret.Add((uint)id);
		}
		return ret;
	}
}
