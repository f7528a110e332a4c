/*
 * Stretches an NGUI panel's clip rectangle so the chosen edges follow the screen edges from
 * MCCameraResizer2D, each inset by its padding, while unchosen edges keep their current place. Set
 * runs once at Start and again whenever isSetNow is raised, in edit mode as well. After resizing,
 * it zeroes the panel's local x and y and moves a UIGrid on this object or below it so that the
 * grid lines up with the clip's top-left corner.
 */
using UnityEngine;

/// <summary>UIPanelをResizeするアンカー</summary>
[ExecuteInEditMode]
public class UIPanelClipAnchor : MonoBehaviour
{
	public UIPanel panel;				// 対象とするUIPanel

	[HideInInspector] public bool	isLeft;				// 左
	[HideInInspector] public bool	isRight;			// 右
	[HideInInspector] public bool	isTop;				// 上
	[HideInInspector] public bool	isBottom;			// 下
	[HideInInspector] public int	leftPadding;		// 左右反転するのでマイナス推奨
	[HideInInspector] public int	rightPadding;		// 左右反転するのでマイナス推奨
	[HideInInspector] public int	topPadding;			// 上下反転するのでマイナス推奨
	[HideInInspector] public int	bottomPadding;		// 上下反転するのでマイナス推奨

	public  bool  isSetNow = false;
	
	//===================================================================================
	// 基本処理
	//===================================================================================
	/// <summary>初期化</summary>
	void Start()
	{
		// UIPanel未指定の場合
		if(this.panel == null)
		{
			this.panel = this.GetComponent<UIPanel>();
		}

		this.Set();
	}
	
	/// <summary>毎フレーム呼ばれる処理</summary>
	void Update()
	{
		if(this.isSetNow)
		{
			this.Set();
			this.isSetNow = false;
		}
	}

	//===================================================================================
	// 設定
	//===================================================================================
	/// <summary>設定処理</summary>
	void Set()
	{
		if(this.panel == null)
		{
			return;
		}

		if(!this.isLeft && !this.isRight && !this.isTop && !this.isBottom)
		{
			return;
		}
		
		// clipRange holds the centre in x,y and the size in z,w, so it is turned into four edges
		// that can each be replaced on their own.
		Vector4 clip = this.panel.clipRange;

		// 現在の範囲(右左反対の場合があるので、処理が若干分かりづらい)
		float sLeft = clip.x - clip.z * 0.5f;
		float sRight = clip.x + clip.z * 0.5f;
		float sTop = clip.y + clip.w * 0.5f;
		float sBottom = clip.y - clip.w * 0.5f;

		if(this.isLeft)
		{
			// The screen is taken as centred on the origin: with a width of 960 and leftPadding
			// 10, the left edge is -470, while a negative padding pushes it past the screen edge.
			sLeft = - MCCameraResizer2D.ScreenSize.x * 0.5f + this.leftPadding;
		}

		if(this.isRight)
		{
			sRight = MCCameraResizer2D.ScreenSize.x * 0.5f - this.rightPadding;
		}

		if(this.isTop)
		{
			sTop = MCCameraResizer2D.ScreenSize.y * 0.5f - this.topPadding;
		}

		if(this.isBottom)
		{
			sBottom = - MCCameraResizer2D.ScreenSize.y * 0.5f + this.bottomPadding;
		}

		// 左右反転した時を考慮して、大きさと中心地を計算する
		clip.x = (sRight + sLeft) * 0.5f;
		clip.y = (sTop + sBottom) * 0.5f;
		clip.z = sRight - sLeft;
		clip.w = sTop - sBottom;

		this.panel.clipRange = clip;
		Vector3 pos = this.panel.transform.localPosition;
		pos.x = 0;
		pos.y = 0;
		this.panel.transform.localPosition = pos;


		// ClipAnchorがUIGrid付いている場合、UIGridも併せて動かす
		UIGrid grid = this.GetComponent<UIGrid>();
		if(grid==null)
		{
			grid = this.GetComponentInChildren<UIGrid>();
		}
		if(grid == null){ return; }

		pos = grid.transform.localPosition;
		// Example: with sLeft -470 and cellWidth 100, the grid sits at x -420, half a cell in from
		// the left edge.
		pos.x = sLeft + grid.cellWidth*0.5f;
		pos.y = sTop  - grid.cellHeight*0.5f;
		grid.transform.localPosition = pos;
	}
}
