/*
 * Tracks which placement slots are taken. A slot is free when it is not marked through SetUse and
 * has no child transform. Start sizes the flags from pos, so it must run before the other calls.
 */
using UnityEngine;

public class MapObjectShopParam : MonoBehaviour 
{
	public Transform[] pos;		// レアル位置
	public float time;			// 滞在時間
	
	protected bool[]   bUses;	// 使用フラグ
	public    int Length  { get; protected set; }
	
	protected virtual void Start () 
	{
		Length = pos.Length;
		bUses  = new bool[Length];
	}
	
	public virtual int GetFreePos()
	{
		for(int n=0; n<Length; ++n)
		{
			if(bUses[n])                 continue;
			if(pos[n].childCount > 0)    continue;
			return n;
		}
		return -1;
	}
	
	public void SetUse(int index, bool flag)
	{
		if(index < 0 || index >= Length) return;
		bUses[index] = flag;
	}
	
	public Transform GetPos(int index)
	{
		if(index < 0 || index >= Length) return null;
		return pos[index];
	}
}
