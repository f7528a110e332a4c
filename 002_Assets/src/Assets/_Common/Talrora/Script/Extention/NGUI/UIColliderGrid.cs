/*
 * Lays out child transforms in a grid where each cell takes its size from the child's collider
 * bounds, falling back to UIGrid's cellWidth and cellHeight when a child has no collider. A call
 * made before Start only raises repositionNow, which Update later turns into one layout pass.
 * Sorted grids are laid out by name in one unbroken line. Unsorted grids wrap every maxPerLine
 * items and start inside a soft-clipped panel's softness margin. Scrollbars of a parent draggable
 * panel are refreshed after each pass.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>注意: コライダーがない場合、UIGridのcellSizeが適用されます</summary>
[AddComponentMenu("NGUI/Interaction/Collider Grid")]
public class UIColliderGrid : UIGrid
{
	bool started;
	
	void Start()
	{
		this.started = true;
		this.Reposition();
	}

	void Update()
	{
		if(this.repositionNow)
		{
			this.repositionNow = false;
			this.Reposition();
		}
	}

	/// <summary>
	/// オブジェクトサイズ分の位置調整
	/// </summary>
	new public void Reposition()
	{
		// Before Start has run, only the flag is raised, and Update performs the layout on a later
		// frame.
		if(!this.started)
		{
			this.repositionNow=true;
			return;
		}

		Transform myTransform = this.transform;
		float x = 0;
		float y = 0;

		// 名前順
		if(this.sorted)
		{
			var list = new List<Transform>();
			for(int i = 0; i < myTransform.childCount; i++)
			{
				Transform t = myTransform.GetChild(i);
				if(t != null) { list.Add(t); }
			}
			list.Sort(new System.Comparison<Transform>(SortByName));

			// 名前順ソート後は、改行しない
			for(int i=0, cnt=list.Count; i<cnt; ++i)
			{
				var t = list[ i ];

				if(this.hideInactive && !NGUITools.GetActive(t.gameObject))
				{
					continue;
				}

				t.localPosition = new Vector3(x, y, t.localPosition.z);

				Collider _co = t.collider;
				// Collider bounds are in world space, so the step follows the collider's world
				// size rather than its local size.
				float xSize = (_co != null ? _co.bounds.size.x : this.cellWidth);
				float ySize = (_co != null ? _co.bounds.size.y : this.cellHeight);

				if(this.arrangement == Arrangement.Horizontal)
				{
					x += xSize;
				}
				else
				{
					y -= ySize;
				}
			}
		}
		// それ以外
		else
		{
			UIPanel panel = GetComponent<UIPanel>();

			if((panel != null) && (panel.clipping == UIDrawCall.Clipping.SoftClip))
			{
				x = panel.clipSoftness.x;
				y = -panel.clipSoftness.y;
			}

			int col = 0;
			float xmax = 0;
			float ymax = 0;

			// Example, horizontal with maxPerLine 2 and sizes 100x50, 80x60 and 90x40: the first
			// child goes at (0,0) and the second at (100,0). The row then wraps by its tallest
			// size, 60, so the third goes at (0,-60).
			for(int i = 0; i < myTransform.childCount; ++i)
			{
				Transform t = myTransform.GetChild(i);

				if(this.hideInactive && !NGUITools.GetActive(t.gameObject)) { continue; }

				t.localPosition = new Vector3(x, y, t.localPosition.z);

				Collider _co = t.collider;
				float xSize = (_co != null ? _co.bounds.size.x : this.cellWidth);
				float ySize = (_co != null ? _co.bounds.size.y : this.cellHeight);

				if(xmax < xSize)
				{
					xmax = xSize;
				}

				if(ymax < ySize)
				{
					ymax = ySize;
				}

				if(this.arrangement == Arrangement.Horizontal)
				{
					x += xSize;

					if(++col >= this.maxPerLine && this.maxPerLine > 0)
					{
						col = 0;
						x = ((panel != null) && (panel.clipping == UIDrawCall.Clipping.SoftClip)) ? panel.clipSoftness.x : 0;
						y -= ymax;
						ymax = 0;
					}
				}
				else
				{
					y -= ySize;
				
					if(++col >= this.maxPerLine && this.maxPerLine > 0)
					{
						col = 0;
						y = ((panel != null) && (panel.clipping == UIDrawCall.Clipping.SoftClip)) ? -panel.clipSoftness.y : 0;
						x += xmax;
						xmax = 0;
					}
				}
			}
		}

		// 各スクロールバー
		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(this.gameObject);
		if(drag != null)
		{
			drag.UpdateScrollbars(true);
		}
	}
}
