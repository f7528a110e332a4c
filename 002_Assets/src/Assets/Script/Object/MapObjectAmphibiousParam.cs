/*
 * Shows or hides each marker in changePositions by whether the map cell under it is water, with
 * the matching reverses entry inverting that result; it does nothing without a shared map or while
 * inactive.
 */
using UnityEngine;

public class MapObjectAmphibiousParam : MonoBehaviour 
{
	public Transform[] changePositions;		// 切り替え判定を持つオブジェクト
	public bool[]      reverses;			// 状態切り替えフラグ
	
	public void Setup(Map.Grid grid)
	{
		if(Map.sharedInstance == null) return;
		if(!gameObject.activeInHierarchy) return;
		
		int length = changePositions.Length;
		for(int i=0; i<length; ++i)
		{
			Map.Grid chgPosGrid = null;
			Map.WorldToGrid(changePositions[i].position, out chgPosGrid);
			Map.MapCell tmpCell = Map.GetCell(chgPosGrid.x, chgPosGrid.y);
			
			bool flag = tmpCell.IsWater();
			
			if(reverses[i]) flag = !flag;
			
			// 陸水判定切り替え
			changePositions[i].gameObject.SetActive(flag);
		}
	}
}
