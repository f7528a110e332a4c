// Stand-in for NGUI 2.x UIDraggablePanel: a scroll view that moves its panel's contents (no dragging by hand).
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();

	/// <summary>How much each axis scrolls (0: not along that axis).</summary>
	public Vector3 scale = Vector3.one;
	/// <summary>Called when a drag ends; the game's panels carry a centring script that sets it (missing: nothing is done).</summary>
	public OnDragFinished onDragFinished = delegate { };

	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	/// <summary>The bounds of the widgets under the panel, in the panel's local space.</summary>
	public Bounds bounds
	{
		get
		{
			Transform root = transform;
			bool any = false;
			Bounds b = new Bounds(Vector3.zero, Vector3.zero);
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			{
				Vector2 offset = w.pivotOffset;
				float x = offset.x + 0.5f;
				float y = offset.y - 0.5f;
				Vector3 lo = root.InverseTransformPoint(w.transform.TransformPoint(new Vector3(x - 0.5f, y - 0.5f, 0f)));
				Vector3 hi = root.InverseTransformPoint(w.transform.TransformPoint(new Vector3(x + 0.5f, y + 0.5f, 0f)));
				if (!any)
				{
					b = new Bounds(lo, Vector3.zero);
					any = true;
				}
				else
				{
					b.Encapsulate(lo);
				}
				b.Encapsulate(hi);
			}
			return b;
		}
	}

	/// <summary>Moves the contents by that much; the clip area moves the other way, so the view stays put.</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.x -= relative.x;
			cr.y -= relative.y;
			panel.clipRange = cr;
		}
		UpdateScrollbars(false);
	}

	/// <summary>Scrolls back so that the top left of the contents shows.</summary>
	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, false);
		SetDragAmount(0f, 0f, true);
	}

	/// <summary>There are no scroll bars to update; the bounds are measured whenever they are read.</summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
	}

	void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		foreach (SpringPanel sp in GetComponents<SpringPanel>())
		{
			sp.enabled = false;
		}
		Bounds b = bounds;
		if (panel == null || b.min.x == b.max.x || b.min.y == b.max.y)
		{
			return;
		}
		Vector4 cr = panel.clipRange;
		float hx = cr.z * 0.5f;
		float hy = cr.w * 0.5f;
		float left = b.min.x + hx;
		float right = b.max.x - hx;
		float bottom = b.min.y + hy;
		float top = b.max.y - hy;
		if (panel.clipping == UIDrawCall.Clipping.SoftClip)
		{
			left -= panel.clipSoftness.x;
			right += panel.clipSoftness.x;
			bottom -= panel.clipSoftness.y;
			top += panel.clipSoftness.y;
		}
		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);
		if (!updateScrollbars)
		{
			Vector3 pos = transform.localPosition;
			if (scale.x != 0f)
			{
				pos.x += cr.x - ox;
			}
			if (scale.y != 0f)
			{
				pos.y += cr.y - oy;
			}
			transform.localPosition = pos;
		}
		if (scale.x != 0f)
		{
			cr.x = ox;
		}
		if (scale.y != 0f)
		{
			cr.y = oy;
		}
		panel.clipRange = cr;
	}
}
