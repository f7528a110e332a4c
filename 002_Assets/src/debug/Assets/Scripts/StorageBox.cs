/*
 * Warehouse window that lists stored map objects on five tabs; tapping an item opens the put menu
 * for it, and a button switches to multi-select. Start records the list's starting scroll state,
 * starts loading the thumbnail atlas and builds the list for the current tab; items made before
 * the atlas arrives wait for ThmAtlas themselves. The selected tab, the per-tab scroll offsets and
 * the item objects are static, so the last tab and scroll position carry over to the next opening.
 * Start and every tab handler go through CreateItemList, which rebuilds the list from scratch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Talrora.Net;

/// <summary>
/// 倉庫WindowScript
/// </summary>
public class StorageBox : SubWindow
{
	/// <summary>
	/// グループタブ
	/// </summary>
	public enum Tab
	{
		Special,	//特別
		Normal,		//通常
		Carpet,		//カーペット
		Shop,		//ショップ
		Planter,	//植木鉢

		Max,
	};

	/// <summary>
	/// 商品アイテムプレハブ
	/// </summary>
	public GameObject itemPrefab;
	
	/// <summary>
	/// 商品リストゲームオブジェクト
	/// </summary>
	public GameObject goList;

	/// <summary>
	/// コンテンツグリッド
	/// </summary>
	public Transform transGrid;
	
	/// <summary>
	/// 特別タブボタン
	/// </summary>
	public UIImageButton imgBtnSpecial;

	/// <summary>
	/// 通常タブボタン
	/// </summary>
	public UIImageButton imgBtnNormal;

	/// <summary>
	/// カーペットタブボタン
	/// </summary>
	public UIImageButton imgBtnCarpet;

	/// <summary>
	/// ショップタブボタン
	/// </summary>
	public UIImageButton imgBtnShop;

	/// <summary>
	/// 植木鉢ボタン
	/// </summary>
	public UIImageButton imgBtnPlanter;

	/// <summary>
	/// 特別タブ画像
	/// </summary>
	public UISprite spriteSpecial;
	
	/// <summary>
	/// 通常タブ画像
	/// </summary>
	public UISprite spriteNormal;

	/// <summary>
	/// カーペットタブ画像
	/// </summary>
	public UISprite spriteCarpet;

	/// <summary>
	/// ショップタブ画像
	/// </summary>
	public UISprite spriteShop;

	/// <summary>
	/// 植木鉢画像
	/// </summary>
	public UISprite spritePlanter;

	/// <summary>
	/// Null until the asynchronous load finishes, and set back to null on destroy; if the load
	/// fails it stays null, so thumbnails stay hidden and Update records no offsets.
	/// </summary>
	public UIAtlas ThmAtlas { get; private set; }

	/// <summary>
	/// タブ横方向オフセット値
	/// </summary>
	static float[] listOffset = new float[(int)Tab.Max];
	/// <summary>
	/// 選択中のタブ
	/// </summary>
	static Tab selectTab = Tab.Special;
	/// <summary>
	/// アイテムゲームオブジェクトリスト
	/// </summary>
	static GameObject[] itemObject;
	/// <summary>
	/// リストUIパネル
	/// </summary>
	static UIPanel listUIPanel;
	/// <summary>
	/// リストリセット座標
	/// </summary>
	static Vector3 resetLocalPosition;
	/// <summary>
	/// クリップ表示リセット座標
	/// </summary>
	static Vector4 resetClipRange;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		UICamera.allowInput = false;

		//リストの座標初期化
		ResetPositionInit();

		// サムネイルアトラスをロードしてUIに設定
		TalroraApp.SharedInstance.MapAssetManager.Load("Thm_Building_Atlas" + Talrora.ClientDefine.AssetBundleExtension, (UnityEngine.Object bundle, bool IsError) =>
		{
			if (IsError || bundle == null)
			{
				return;
			}

			GameObject root = Instantiate(bundle) as GameObject;
			// Parented to the window so the atlas object is destroyed with it.
			root.transform.parent = base.transform;
			ThmAtlas = root.GetComponent<UIAtlas>();
		});


		//アイテムリスト生成
		CreateItemList();

		//プレイヤー情報開く
		OpenPlayerInfo();

		UICamera.allowInput = true;
	}


	/// <summary>
	/// Called when the object is destroyed.
	/// </summary>
	void OnDestroy()
	{
		ThmAtlas = null;
	}


	/// <summary>
	/// Xリストの座標初期化
	/// </summary>
	void ResetPositionInit()
	{
		//リストの座標初期化
		resetLocalPosition = goList.transform.localPosition;
		// Taken once in Start, before any list is built, so every ResetPosition returns to this
		// first state.
		resetClipRange = goList.GetComponent<UIPanel>().clipRange;
	}


	/// <summary>
	/// Xリストの座標初期化に戻す
	/// </summary>
	void ResetPosition()
	{
		goList.transform.localPosition = resetLocalPosition;
		goList.GetComponent<UIPanel>().clipRange = resetClipRange;
		// Removing a leftover SpringPanel stops a running scroll spring from moving the panel
		// after the reset.
		var sp = goList.GetComponent<SpringPanel>();
		if (sp != null)
		{
			Destroy(sp);
		}
	}


	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		if (ThmAtlas == null)
		{
			return;
		}

		//リストがあった場合
		if (listUIPanel != null)
		{
			//横方向オフセット値セット
			listOffset[(int)selectTab] = -listUIPanel.clipRange.x;
		}
	}


	/// <summary>
	/// タブを特別に切り替え
	/// </summary>
	void OnSelectTabSpecial()
	{
		SoundPlayer.PlaySE(SoundPlayer.SE.TAP_TNP);
		selectTab = Tab.Special;
		CreateItemList();
	}


	/// <summary>
	/// タブを通常に切り替え
	/// </summary>
	void OnSelectTabNormal()
	{
		SoundPlayer.PlaySE(SoundPlayer.SE.TAP_TNP);
		selectTab = Tab.Normal;
		CreateItemList();
	}


	/// <summary>
	/// タブをカーペットに切り替え
	/// </summary>
	void OnSelectTabCarpet()
	{
		SoundPlayer.PlaySE(SoundPlayer.SE.TAP_TNP);
		selectTab = Tab.Carpet;
		CreateItemList();
	}


	/// <summary>
	/// タブをショップに切り替え
	/// </summary>
	void OnSelectTabShop()
	{
		SoundPlayer.PlaySE(SoundPlayer.SE.TAP_TNP);
		selectTab = Tab.Shop;
		CreateItemList();
	}


	/// <summary>
	/// タブを植木鉢に切り替え
	/// </summary>
	void OnSelectTabPlanter()
	{
		SoundPlayer.PlaySE(SoundPlayer.SE.TAP_TNP);
		selectTab = Tab.Planter;
		CreateItemList();
	}


	/// <summary>
	/// アイテムリストの削除
	/// </summary>
	void RemoveItemList()
	{
		if (itemObject == null)
		{
			return;
		}

		int ic;
		for (ic = 0; ic < itemObject.Length; ++ic)
		{
			GameObject.Destroy(itemObject[ic]);
		}
		itemObject = null;
	}


	/// <summary>
	/// タブ切り替え
	/// </summary>
	void TabSpriteChange(Tab tab, UIImageButton imgButton, UISprite sprite, string onName, string offName)
	{
		// The tab matching selectTab gets its on sprite; the others get their off sprite.
		string next = selectTab == tab ? onName : offName;

		imgButton.normalSprite = next;
		sprite.spriteName = next;
		sprite.MakePixelPerfect();
	}


	/// <summary>
	/// アイテムリストの生成
	/// </summary>
	void CreateItemList()
	{
		TabSpriteChange(Tab.Special, imgBtnSpecial, spriteSpecial, "06tab_on_1", "06tab_off_1");
		TabSpriteChange(Tab.Carpet, imgBtnCarpet, spriteCarpet, "06tab_on_5", "06tab_off_5");
		TabSpriteChange(Tab.Normal, imgBtnNormal, spriteNormal, "06tab_on_3", "06tab_off_3");
		TabSpriteChange(Tab.Shop, imgBtnShop, spriteShop, "06tab_on_2", "06tab_off_2");
		TabSpriteChange(Tab.Planter, imgBtnPlanter, spritePlanter, "06tab_on_4", "06tab_off_4");

		RemoveItemList();

		List<MapObjectWarehouseList.Item> showItemList = new List<MapObjectWarehouseList.Item>();

		foreach (MapObjectWarehouseList.Item item in MapObjectWarehouseList.ToArray())
		{
			// Items whose template ID has no info are skipped, so StorageBoxItem.Init always gets
			// a found info.
			MapObjectInfo.Item info = MapObjectInfo.GetItemFromID(item.item_template_id);
			if (info == null) {
				continue;
			}

			// The Special tab shows only items with back_flag 2, and those items still appear on
			// their type's tab too; any type other than Shop, Carpet or Planter goes to Normal.
			if (selectTab == Tab.Special) {
				if (info.back_flag != 2) {
					continue;
				}
			} else {

				if (info.Type == MapObjectInfo.Type.Shop) {
					if (selectTab != Tab.Shop) {
						continue;
					}
				} else if (info.Type == MapObjectInfo.Type.Carpet) {
					if (selectTab != Tab.Carpet) {
						continue;
					}
				} else if (info.Type == MapObjectInfo.Type.Planter) {
					if (selectTab != Tab.Planter) {
						continue;
					}
				} else {
					if (selectTab != Tab.Normal) {
						Debug.Log("No,Normal");
						continue;
					}
				}
			}

			showItemList.Add(item);
		}

		itemObject = new GameObject[showItemList.Count];
		int n = 0;
		int nc = 0;
		for (n = 0; n < showItemList.Count; ++n)
		{
		       
			MapObjectWarehouseList.Item item = showItemList[n];

			GameObject obj = Instantiate(itemPrefab) as GameObject;
			obj.transform.parent = transGrid;
			// Two rows per column: the column index rises on every even n after 0, so n 0..4 land
			// at (0,0), (0,-170), (230,0), (230,-170), (460,0).
			if ((n != 0) &&
			    ((n % 2) == 0))
			{
				++nc;
			}
			obj.transform.localPosition = new Vector3(230 * nc, -(n % 2) * 170, -10);

			StorageBoxItem sbItem = obj.GetComponent<StorageBoxItem>();
			sbItem.Init(item, this);
			itemObject[n] = obj;
			//最初はアニメOFF
			sbItem.AnmObject.enabled = false;
		}



		//リストの座標初期化
		ResetPosition();
		//リストのUI
		listUIPanel = goList.GetComponent<UIPanel>();
		//リストのドラッグ操作パネル
		UIDraggablePanel draggablePanel = goList.GetComponent<UIDraggablePanel>();
		//リストのUI移動
		draggablePanel.MoveRelative(new Vector3(listOffset[(int)selectTab], 0.0f, 0.0f));
		//ドラックパネルのドラック終了の通知を強制的に呼ばせるため
		if (draggablePanel.onDragFinished != null)
		{
			draggablePanel.onDragFinished();
		}
	}


	/// <summary>
	/// OnClickMultiSelect
	/// </summary>
	void OnClickMultiSelect()
	{
		SoundPlayer.PlaySE(SoundPlayer.SE.BUTTON_TAP);

		// Close
		GameObject.Destroy (this.gameObject);

		// Open
		var menucon = GameObject.Find ("Menus").GetComponent<MainMenuController>();
		// The window is destroyed first; the menu controller on the Menus object then opens the
		// multi-select window.
		menucon.GoStorageBoxMultiSelect();
	}
}
