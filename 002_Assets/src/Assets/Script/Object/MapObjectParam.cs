/*
 * Picks a random animation name among the allowed ones. An entry passes if it has no direction
 * entry, is Both, is Left with rotate 0, or is Right with any other rotate. Returns null when none
 * pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapObjectParam : MonoBehaviour 
{
	public string[]   animeNames;		// 再生するアニメ名
	public Dir[]      directions;		// 再生方向
	
	public string GetRandomAnime(int rotate)
	{
		List<string> res = new List<string>();
		for(int i=0; i<animeNames.Length; ++i)
		{
			if(i >= directions.Length || directions[i] == Dir.Both || ChkDirection(directions[i], rotate))
			{
				res.Add(animeNames[i]);
			}
		}
		if(res.Count <= 0) return null;
		return res[Random.Range(0, res.Count)];
	}
	
	private bool ChkDirection(Dir dir, int rotate)
	{
		return ((dir == Dir.Left) && (rotate == 0)) || ((dir == Dir.Right) && (rotate != 0));
	}
	
	public enum Dir
	{
		Both,
		Left,
		Right,
	}
}
