/*
 * One stored map object in the warehouse list. It shows its count, its thumbnail once the window's
 * atlas is ready, and a special icon only for back_flag 2. A plain tap opens the put menu with its
 * ID, and its animation runs only while it is on screen.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// マップ配置アイテム
/// </summary>
public class StorageBoxItem : MonoBehaviour
{
	/// <summary>
	/// タイトルラベル
	/// </summary>
	public UISysFontLabel labelTitle;

	/// <summary>
	/// サムネイルイメージ
	/// </summary>
	public UISprite spriteThumbnail;

	/// <summary>
	/// アニメオブジェクト
	/// </summary>
	public UIPanel AnmObject;

	/// <summary>
	/// スペシャルアイコンオブジェクト
	/// </summary>
	public GameObject goIconSpecial;

	MapObjectWarehouseList.Item itemInfo;
	int itemID;
	int touchFlag;
	StorageBox storageBox;

	/// <summary>
	/// Init
	/// </summary>
	public void Init(MapObjectWarehouseList.Item _itemInfo, StorageBox parent)
	{
		itemInfo = _itemInfo;
		storageBox = parent;
		itemID = itemInfo.item_template_id;

		labelTitle.Text = itemInfo.item_count.ToString();
		spriteThumbnail.enabled = false;

		// The thumbnail stays hidden until SetSprite finds the atlas.
		StartCoroutine( SetSprite() );

		// アイテム情報取得
		MapObjectInfo.Item info = MapObjectInfo.GetItemFromID(itemID);
		if ( info.back_flag != 2 ) {
			goIconSpecial.SetActive( false );
		}
	}


	/// <summary>
	/// SetSprite
	/// </summary>
	IEnumerator SetSprite()
	{
		while (storageBox.ThmAtlas == null)
		{
			yield return null;
		}

		spriteThumbnail.enabled = true;
		spriteThumbnail.atlas = storageBox.ThmAtlas;
		// The sprite name is the ID as eight uppercase hex digits plus _th; ID 4660 gives
		// 00001234_th.
		spriteThumbnail.spriteName = itemID.ToString("X8") + "_th";
		spriteThumbnail.MakePixelPerfect();

		GameObjectUtil.FixThumbnailAtlasScale(spriteThumbnail.transform);
	}


	/// <summary>
	/// OnDrag
	/// </summary>
	void OnDrag()
	{
		// Bit 2 marks a drag during the current press.
		touchFlag |= 2;
	}


	/// <summary>
	/// OnPress
	/// </summary>
	void OnPress(bool bFlag)
	{
		if (bFlag == true)
		{
			touchFlag = 1;
			return;
		}

		// Only a press with no drag counts as a tap (flag 1); a drag makes the flag 3 and the
		// release is ignored.
		if (touchFlag != 1)
		{
			return;
		}

		SoundPlayer.PlaySE(SoundPlayer.SE.TAP_TNP);

		PutMenuController.SetStoregeBoxItemID(itemID);

		// Close StorageBox
		GameObject.Destroy (storageBox.gameObject);

		// Open
		var menucon = GameObject.Find ("Menus").GetComponent<MainMenuController>();
		menucon.GoPutMenu(null);
	}


	/// <summary>
	/// OnBecameInvisible
	/// </summary>
	void OnBecameInvisible()
	{
		//画面から見えなくなったらアニメーションをオフにする
		this.AnmObject.enabled = false;
	}


	/// <summary>
	/// OnBecameVisible
	/// </summary>
	void OnBecameVisible()
	{
		//画面に見えたらアニメーションをオンにする
		this.AnmObject.enabled = true;
	}
}
