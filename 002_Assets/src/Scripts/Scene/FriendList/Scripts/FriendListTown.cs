/*
 * Shows one friend list entry. Init stores the name, level, server friend data and parent list,
 * and Start then fills the labels, the request badge and the new marker. Each LateUpdate scales
 * the item by its horizontal distance from the clip centre of the enclosing draggable panel.
 * Tapping the badge on a pending request offers to cancel a sent request or refuse a received one,
 * after which the parent list is rebuilt.
 */
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;
using UnityEngine;

public class FriendListTown : MonoBehaviour
{
	public UISysFontLabel labelLv;
	public UISysFontLabel labelTownName;
	public UISysFontLabel labelRequest;
	public GameObject[] goRequests;
	public GameObject goNew;

	UIDraggablePanel mDrag;
	string displayName;
	int townLevel;
	friend_info friendInfo;
	FriendList friendList;

	/// <summary>
	/// MakeList calls this right after instantiation, before Start reads these fields.
	/// </summary>
	public void Init(string name, int lv, friend_info _friendInfo, FriendList parent)
	{
		displayName = name;
		townLevel = lv;
		friendInfo = _friendInfo;
		friendList = parent;
	}

	void Start()
	{
		labelTownName.Text = displayName;
		labelTownName.FontName = string.Empty;
		labelLv.Text = string.Format(Localization.instance.Get("FRIENDLIST_000"), townLevel);
		
		SetRequestButton();
		SetNew();
	}

	void LateUpdate()
	{
		if (null == mDrag)
		{
			mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject); 
			
			if (null == mDrag)
			{
				return;
			}
		}
		
		if (mDrag.panel == null)
		{
			return;
		}

		float W = 1280;
		// With W at 1280, an item 320 units from the clip centre gets a scale of (1280 - 320) /
		// 1280 = 0.75; anything farther than 1280 is clamped to 0.
		float Scale = (W - Mathf.Abs(transform.localPosition.x - mDrag.panel.clipRange.x)) / W; 
		if (Scale < 0f)
		{
			Scale = 0f;
		}
		
		transform.localScale = new Vector3(Scale, Scale, 1);
		
	}

	void OnClickRequest()
	{
		// Entries built from save data have no friendInfo and offer no request action.
		if (friendInfo == null)
		{
			return;
		}

		// リクエストを送っていなかったら何もしない
		if (!friendInfo.IsReqSend && !friendInfo.IsReqRecv)
		{
			return;
		}

		PopUpWindowFactory.CreateYesNoLocalize("FRIENDLIST_027", delegate{
			FriendRequestCancel();
		}, delegate{
			// キャンセル
		});
	}

	void SetRequestButton()
	{
		if (friendInfo == null)
		{
			// 仮データ
			foreach(GameObject go in goRequests)
			{
				go.SetActive(false);
			}
			return;
		}
		
		// A sent request takes precedence over a received one when choosing the label; with
		// neither, the request objects are hidden.
		if (friendInfo.IsReqSend)
		{
			labelRequest.Text = Localization.instance.Get("FRIENDLIST_025");
		}
		else
		if (friendInfo.IsReqRecv)
		{
			labelRequest.Text = Localization.instance.Get("FRIENDLIST_026");
		}
		else
		{
			foreach(GameObject go in goRequests)
			{
				go.SetActive(false);
			}
		}
	}
	
	void SetNew()
	{
		if (friendInfo == null)
		{
			// 仮データ
			goNew.SetActive(false);
			return;
		}
		
		goNew.SetActive(friendInfo.IsNew);
	}

	// フレンドリクエストキャンセル・拒否処理
	void FriendRequestCancel()
	{
		if (friendInfo.IsReqSend)
		{
			// 申請キャンセル
			UICamera.allowInput = false;
			SystematicLoading.Create();
			FriendReqHelper.Cancel(friendInfo.target_player_id, friendInfo.target_name, ListUpdate);
		}
		else if (friendInfo.IsReqRecv)
		{
			// 申請拒否
			UICamera.allowInput = false;
			SystematicLoading.Create();
			FriendReqHelper.Ng(friendInfo.target_player_id, friendInfo.target_name, ListUpdate);
			
		}
	}
	
	
	/// <summary>
	/// Called by FriendReqHelper when the request finishes; it rebuilds the parent list, then
	/// releases the input lock and the overlay set in FriendRequestCancel.
	/// </summary>
	void ListUpdate()
	{
		friendList.makeFriendListView();
		friendList.playAnimation();
		UICamera.allowInput = true;
		SystematicLoading.Destroy();
	}
}
