/*
 * Runs watering while visiting a friend's town. Awake registers this object as SharedInstance and
 * reads the friend info from the network cache. Init runs once and, unless the friend was already
 * tapped, waits a few frames, then places a magic watering can on each growing or blooming planter
 * not already watered. OnClick turns the last touch into a map grid, triggers the can on that
 * planter and records the grid. The grid list is static, so it outlives this object until
 * ResetWateringGrid clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MeldavelMC.Unity;
using Talrora;
using Talrora.Net;

/// <summary>
/// フレンドタウン 水やり機能
/// </summary>
public class FriendWatering : MonoBehaviour
{
	public UnityEngine.GameObject magicWateringCan;

	/// <summary>
	/// 水やり済みフラグ
	/// 再訪問した時にレジューム込みで水やりできるかどうかの判定を行うトリガー
	/// </summary>
	static List<Map.Grid> wateredMapGrids = new List<Map.Grid>();

	Camera _gc;
	/// <summary>
	/// The camera is looked up on the game layer on first use and cached afterwards.
	/// </summary>
	Camera gameCamera
	{
		get
		{
			if (_gc == null)
			{
				_gc = UICamera.FindCameraForLayer(TalroraDirector.LayerSetting.Game).cachedCamera;
			}
			return _gc;
		}
	}

	public static FriendWatering SharedInstance { get; private set; }

	public roc_friend_player_info CurrentFriendPlayerInfo { get; private set; }

	bool bInitialized;

	void Awake()
	{
		// Lets FriendMagicWateringCan reach the current friend info; OnDestroy clears it again.
		FriendWatering.SharedInstance = this;
		this.bInitialized = false;
		this.CurrentFriendPlayerInfo = Talrora.Net.Cache.TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_friend_player_info) as roc_friend_player_info;
	}

	void OnDestroy()
	{
		FriendWatering.SharedInstance = null;
	}

	public void Init()
	{
		if (this.bInitialized == true)
			return;
		this.bInitialized = true;

		MCDebug.Assert(this.magicWateringCan != null, "magicWateringCan prefab is NULLpo");

		// A nonzero is_tap means no cans are placed. This line reads CurrentFriendPlayerInfo, so
		// the lookup in Awake must have found it.
		if (this.CurrentFriendPlayerInfo.is_tap != 0)
			return;

		StartCoroutine(this.WaitStateChange());
	}

	IEnumerator WaitStateChange()
	{
		// 2フレームくらい待たないと
		// グリッド情報のstateなどが正しく取れないので
		yield return null;
		yield return null;
		// Three empty yields give the map time to set planter states before they are read.
		yield return null;

		var objects = Map.GetMapObjectFromType(MapObjectInfo.Type.Planter);
		foreach (var obj in objects)
		{
			if (IsWatering(obj) == false)
				continue;

			GameObject go = Instantiate(this.magicWateringCan) as GameObject;
			go.name = "MagicWateringCan";
			go.transform.parent = obj.transform;
			// The can is placed as a child just in front of the planter on the z axis, so OnClick
			// can find it with GetComponentInChildren.
			go.transform.localPosition = new Vector3(0f, 0f, -1f);

			GameObjectUtil.SetLayerRecursively(go.transform, TalroraDirector.LayerSetting.Game);
		}
	}


	void OnClick()
	{
		if (Map.GetRoot() == null)
		{
			MCDebug.Log("TouchMapObject.OnClick Map.GetRoot() == null");
			return;
		}

		Map.Grid clickedGrid = this.GetTouchGrid();
		if (clickedGrid == null)
			return;

		// クリックされたオブジェクトを取得
		var o = Map.GetMapObjectFromGrid(clickedGrid);

		// NULLだったら終了
		if (o == null ||
		    o.templateData == null ||
		    o.type != MapObjectInfo.Type.Planter)
		{
			return;
		}

		// Only a planter that still holds a can reacts; once Click detaches the can, later clicks
		// here find nothing.
		var fmwc = o.GetComponentInChildren<FriendMagicWateringCan>();
		if (fmwc == null)
			return;

		fmwc.Click();

		// フラグを立てる
		wateredMapGrids.Add(o.mapGrid);

		MCDebug.Log("Click Map Object id=" + o.id);
	}

	/// <summary>
	/// クリックされたグリッドを取得する
	/// </summary>
	Map.Grid GetTouchGrid()
	{
		if (this.gameCamera == null)
			return null;

		// タッチ画面をクリックされた場所からカメラの方向に伸ばした物体の場所をワールド座標で取得
		Vector3 clickPos = this.gameCamera.ScreenToWorldPoint(new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, 10));
		// ローカル座標に変換する。
		Vector3 localClickPos = Map.GetRoot().transform.worldToLocalMatrix.MultiplyPoint3x4(clickPos);

		Map.Grid clickedGrid;
		Map.WorldToGrid(localClickPos, out clickedGrid);

		return clickedGrid;
	}

	bool IsWatering(MapObject obj)
	{
		if (this.IsAlreadyWatering(obj.mapGrid))
			return false;

		// Only GrowFlower and BlowFlower planters can be watered.
		return (obj.state == MapObjectPutList.State.GrowFlower || obj.state == MapObjectPutList.State.BlowFlower);
	}

	bool IsAlreadyWatering(Map.Grid grid)
	{
		foreach (var wateredMapGrid in wateredMapGrids)
		{
			// A linear scan that compares each stored grid with IsEqual; an empty list means
			// nothing was watered.
			if (wateredMapGrid.IsEqual(grid) == true)
			{
				return true;
			}
		}

		return false;
	}

	public static void ResetWateringGrid()
	{
		wateredMapGrids.Clear();
	}
}
