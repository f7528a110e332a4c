/*
 * Turns taps on the storage box screen into storing a placed map object back into the warehouse.
 * OnPress and OnDrag set bits in touchFlag. LateUpdate first lets TouchProc act on a clean tap,
 * then clears the flag after any release. StoreBoxStock works through the item's put entry,
 * template and state, and then refuses, asks for confirmation, or stores at once. StoreBoxStockYes
 * and StoreBoxStockEX send the push request and update the local warehouse, map and put list right
 * away, without waiting for a reply.
 */
using UnityEngine;

public class StorageBoxMultiBox : MonoBehaviour
{
	/// <summary>
	/// Bit 0 is set on press, bit 1 on release and bit 2 on drag; the bits pile up until LateUpdate
	/// clears the flag after a release.
	/// </summary>
	private	int		touchFlag;

	public	void	Destroy(){ Destroy(gameObject); }
	private	void	LateUpdate()
	{
		// TouchProc runs before the reset below, so it sees the press and release bits in the
		// frame the release arrives; any flag holding the release bit is then cleared to 0 for the
		// next gesture.
		TouchProc();
		// 終了
		if(((1<<1)&touchFlag) != 0) touchFlag	= 0;
		// 終了待ち
		else if(((1<<3)&touchFlag) != 0) touchFlag|= 1<<4;
	}
	private	void	TouchProc()
	{
		// Acts only when the flag is exactly 3 (press plus release); a drag adds 4, giving 7, so
		// dragging never selects an object.
		if(touchFlag == ((1<<0)|(1<<1)))
		{
			Vector3			_c = new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, 0);
			MapObject		_mapObject = Map.GetMapObjectFromDistance(_c);
			// Called with null callbacks, so a tap only stores the object or shows a popup and
			// does nothing more afterwards.
			if(_mapObject){ StoreBoxStock(_mapObject.itemIndex, null, null); }
		}
	}
	
	/// <summary>
	/// Missing put entries, missing templates, background items and items still being built are
	/// refused with the cancel sound. Finished buildings and flowers in either growth state get a
	/// yes/no prompt with the warning sound. Any other state is stored at once with the decide
	/// sound. The prompt lambdas capture the put entry, so the choice applies to the item looked up
	/// here.
	/// </summary>
	public	static	void StoreBoxStock(int index, System.Action yesAction, System.Action noAction)
	{
		MapObjectPutList.Item			_mapObjectPut = MapObjectPutList.GetItemFromIndex(index);
		if(_mapObjectPut == null)
		{
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
			return;
		}
		MapObjectInfo.Item				_mapObjectInfo = MapObjectInfo.GetItemFromID(_mapObjectPut.templateId);
		if(_mapObjectInfo == null)
		{
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
			return;
		}
		// 背景
		if(_mapObjectInfo.back_flag == 1)
		{
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
			Talrora.PopUpWindowFactory.CreateOkLocalize("CONSTRUCTION_004");
			return;
		}
		if(_mapObjectPut.state == (int)MapObjectPutList.State.Building)
		{
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
			Talrora.PopUpWindowFactory.CreateOkLocalize("CONSTRUCTION_005");
			return;
		}
		if(_mapObjectPut.state == (int)MapObjectPutList.State.BuildCompletion)
		{
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.WARNING);
			Talrora.PopUpWindowFactory.CreateYesNoLocalize(
				"CONSTRUCTION_006",
				() => { StoreBoxStockYes(_mapObjectPut, yesAction); },
				() => { StoreBoxStockNo(_mapObjectPut, noAction); }
			);
		}
		else if(_mapObjectPut.state == (int)MapObjectPutList.State.GrowFlower)
		{
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.WARNING);
			Talrora.PopUpWindowFactory.CreateYesNoLocalize(
				"CONSTRUCTION_007",
				() => { StoreBoxStockYes(_mapObjectPut, yesAction); },
				() => { StoreBoxStockNo(_mapObjectPut, noAction); }
			);
		}
		else if(_mapObjectPut.state == (int)MapObjectPutList.State.BlowFlower)
		{
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.WARNING);
			Talrora.PopUpWindowFactory.CreateYesNoLocalize(
				"CONSTRUCTION_007",
				() => { StoreBoxStockYes(_mapObjectPut, yesAction); },
				() => { StoreBoxStockNo(_mapObjectPut, noAction); }
			);
		}
		else
		{
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
			StoreBoxStockYes(_mapObjectPut, yesAction);
		}
	}
	/// <summary>
	/// The request is sent, and then local data changes at once: the template goes to the
	/// warehouse. A placed object loses its pretty value and leaves the map; an unplaced one is
	/// only removed from the put list. yesAction runs last.
	/// </summary>
	public	static	void StoreBoxStockYes(MapObjectPutList.Item item, System.Action yesAction)
	{
		// サーバーに通信
		var req	= (Talrora.Net.ReqPushObject)Talrora.Net.TalroraNetCommandExtension.ToRequest(Talrora.Net.TalroraNetCommand.REQ_PUSH_OBJECT);
		req.item_template_id	= (uint)item.templateId;
		req.item_index_x_y		= item.itemIndex;
		req.time				= (uint)MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime();

		req.Connect(null);

		MapObjectWarehouseList.AddWarehouse(item.templateId);
		MapObject	mapObject = Map.GetMapObjectFromIndex(item.itemIndex);
		if(mapObject != null)	// そのアイテムが実際におかれていた場合
		{
			Map.PrettyValueSub(mapObject);
			Map.RemoveObject(mapObject);
		}
		else	// そのアイテムは作業中だったとき実際にはおかれていない
		{
			MapObjectPutList.RemoveItem(item);
		}
		if(yesAction != null) yesAction();
	}
	
	public	static	void StoreBoxStockNo(MapObjectPutList.Item item, System.Action noAction)
	{
		if(noAction != null) noAction();
	}
	
	/// <summary>
	/// Same request and removal as StoreBoxStockYes, but the map's pretty value is not reduced and
	/// no callback runs.
	/// </summary>
	public	static	void StoreBoxStockEX(MapObjectPutList.Item item)
	{
		// サーバーに通信
		var req	= (Talrora.Net.ReqPushObject)Talrora.Net.TalroraNetCommandExtension.ToRequest(Talrora.Net.TalroraNetCommand.REQ_PUSH_OBJECT);
		req.item_template_id	= (uint)item.templateId;
		req.item_index_x_y		= item.itemIndex;
		req.time				= (uint)MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime();

		req.Connect(null);

		MapObjectWarehouseList.AddWarehouse(item.templateId);
		MapObject	mapObject = Map.GetMapObjectFromIndex(item.itemIndex);
		if(mapObject != null)	// そのアイテムが実際におかれていた場合
		{
			Map.RemoveObject(mapObject);
		}
		else	// そのアイテムは作業中だったとき実際にはおかれていない
		{
			MapObjectPutList.RemoveItem(item);
		}
	}
	private	void	OnClickBack()
	{
		// サウンド
		SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);

		// Returns to the storage box menu before this object destroys itself via the wrapper
		// above.
		MainMenuController.GoStorageBox();
		Destroy();
		return;
	}
	private	void	OnDrag(Vector2 delta){ touchFlag	|= 1<<2; }
	/// <summary>
	/// true sets bit 0 and false sets bit 1, so a full tap leaves both bits set.
	/// </summary>
	private	void	OnPress(bool isPressed){ touchFlag	|= 1<<(isPressed?0:1); }
}
