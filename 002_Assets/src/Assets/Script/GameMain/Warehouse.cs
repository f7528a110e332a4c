/*
 * Turns a tap on a map object into moving that object to the warehouse. It sends a push request,
 * records the object in the local warehouse list, subtracts its pretty value and removes it from
 * the map.
 */
using UnityEngine;
using Talrora;
using Talrora.Net;
using Talrora.Net.Cache;
using MeldavelMC.Unity;

public class Warehouse : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
	}

	// Use this for initialization
	void Start ()
	{
		
    }
    
    // Update is called once per frame
    void LateUpdate ()
	{
		this.TouchProc();

		// touchFlag bits: 1 pressed, 2 released, 4 dragged. TouchProc runs before this reset so it
		// still sees the frame of the release.
		if((this.touchFlag & 2) != 0)
		{
			this.touchFlag = 0;
		}
		else if((this.touchFlag & 8) != 0)
		{
			this.touchFlag |= 16;
		}
	}
	
	private void TouchProc()
	{
		// Exactly 3 means pressed then released with no drag, i.e. a tap.
		if (this.touchFlag == 3)
		{
			MapObject mo = Map.GetMapObjectFromDistance(new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, 0));
			if (mo)
			{
				ReqPushObject req = (ReqPushObject)TalroraNetCommand.REQ_PUSH_OBJECT.ToRequest();
				req.item_template_id = (uint)mo.id;
				req.item_index_x_y = mo.itemIndex;
				req.time = (uint)MCSystem.GetUnixTimeServerTime();

				// No callback is passed, so the local updates below follow right away instead of
				// in a reply handler.
				req.Connect(null, 1000);

				MapObjectWarehouseList.AddWarehouse(mo.id);

				Map.PrettyValueSub(mo);

				// オブジェクトを削除
				Map.RemoveObject(mo);
			}
		}
	}

    void OnDrag (Vector2 delta)
    {
        this.touchFlag |= 4;
    }

    void OnPress (bool isPressed)
    {
		if (isPressed)
		{
			this.touchFlag |= 1;
		}
		else
		{
			this.touchFlag |= 2;
		}
	}

	private int touchFlag = 0;
}
