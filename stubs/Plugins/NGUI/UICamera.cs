// Stand-in for NGUI 2.x UICamera: the UI event camera; input itself comes from the player's tap (OnClick), gated by allowInput.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>One touch or the mouse.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	static readonly List<UICamera> mList = new List<UICamera>();

	/// <summary>False blocks all UI input (the player's tap honours it).</summary>
	public static bool allowInput = true;

	/// <summary>Screen position of the last touch or click.</summary>
	public static Vector2 lastTouchPosition = Vector2.zero;

	public float touchClickThreshold = 40f;

	Camera mCam;

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null)
			{
				mCam = camera;
			}
			return mCam;
		}
	}

	void Awake()
	{
		mList.Add(this);
	}

	void OnDestroy()
	{
		mList.Remove(this);
	}

	/// <summary>The UI camera whose culling mask draws that layer. The scenes are not written: when none is there,
	/// a blank camera for that layer stands for the scene's one.</summary>
	public static UICamera FindCameraForLayer(int layer)
	{
		int layerMask = 1 << layer;
		mList.RemoveAll(c => c == null);
		foreach (UICamera cam in mList)
		{
			Camera uc = cam.cachedCamera;
			if (uc != null && (uc.cullingMask & layerMask) != 0)
			{
				return cam;
			}
		}
		GameObject go = new GameObject("UICamera " + layer);
		go.layer = layer;
		Camera made = go.AddComponent<Camera>();
		made.cullingMask = layerMask;
		return go.AddComponent<UICamera>();
	}
}
