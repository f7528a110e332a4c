/*
 * Builds on the shop slot logic so that a slot can be taken only while its moving seat passes the
 * waiting spot. Update tracks each seat's distance to transWait over three frames. It flags a slot
 * on the frame after the distance reached a local minimum, while the seat is moving left.
 * GetFreePos adds that flag to the base checks, but IsExistFreePos ignores it.
 */
using UnityEngine;

public class MapObjectFerrisWheelParam : MapObjectShopParam 
{
	public Transform transWait;		// 待機中のペット
	
	public int  GuestCount{ get; set; }
	public bool IsCharaWaiting { get; set; }
	
	private float[] oldDist1;		// 前フレームの距離
	private float[] oldDist2;		// 2フレーム前の距離
	private float[] oldX;			// 前フレームのX(左右反転判定用)
	private bool [] bEnables;		// 進入可能フラグ
	
	protected override void Start () 
	{
		base.Start();
		oldDist1  = new float[Length];
		oldDist2  = new float[Length];
		oldX      = new float[Length];
		bEnables  = new bool[Length];
		for(int i=0; i<Length; i++)
		{
			// A large starting distance keeps the first frames from looking like a minimum,
			// because oldDist2 must exceed oldDist1.
			this.oldDist1[i] = 99999f;
			this.oldDist2[i] = 99999f;
			this.oldX[i]     = this.pos[i].position.x;
		}
		GuestCount = 0;
	}
	
	void Update()
	{
		for(int i=0; i<Length; i++)
		{
			Vector2 right = pos[i].position;
			float dist = Vector2.Distance(transWait.position, right);
			bEnables[i] = (oldDist2[i] > oldDist1[i]) && (oldDist1[i] < dist) && (right.x < oldX[i]);
			oldDist2[i] = oldDist1[i];
			oldDist1[i] = dist;
			oldX[i]     = right.x;
		}
	}
	
	public override int GetFreePos()
	{
		for(int n=0; n<Length; ++n)
		{
			if(bUses[n])                 continue;
			if(pos[n].childCount > 0)    continue;
			if(!bEnables[n])			 continue;
			return n;
		}
		return -1;
	}
	
	public bool GetEnable(int index)
	{
		if(index < 0 || index >= Length) return false;
		return bEnables[index];
	}
	
	public bool IsExistFreePos()
	{
		for(int n=0; n<Length; ++n)
		{
			if(this.bUses[n])			  continue;
			if(this.pos[n].childCount > 0)continue;
			return true;
		}
		return false;
	}
}
