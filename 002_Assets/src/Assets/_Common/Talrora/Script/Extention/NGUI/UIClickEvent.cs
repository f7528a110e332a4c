/*
 * Turns an NGUI press-and-release into a SendMessage call. A press arms the component, and any
 * drag disarms it. A release that is still armed sends functionName, with the clicked object as
 * its argument, either to the target or to the target and every descendant.
 */
using UnityEngine;

/// <summary>
/// UICollider用リスナー
/// </summary>
public class UIClickEvent : MonoBehaviour
{
	#region Public Variables
	public GameObject target;       // メッセージを受けるオブジェクト(未指定時は、自分自身に送られる)
	public string     functionName;	// メッセージ名
	public bool       includeChildren = false;	// 子コンポーネントも処理するか

	/// <summary>
	/// Armed flag: it is set on press and cleared by any drag, so a release after dragging sends
	/// nothing.
	/// </summary>
	public bool       isEnable = false;
	#endregion
	#region Protected & Private Methods
	/// <summary>
	/// 当たり判定を取りたいオブジェクトを押された時に呼ばれる
	/// </summary>
	void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			this.isEnable = true;
		}
		else
		{
			if(this.isEnable)
			{
				this.Send();
			}
		}
	}

	/// <summary>
	/// ドラッグ中
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		this.isEnable = false;
	}

	/// <summary>
	/// 関数送信処理
	/// </summary>
	void Send()
	{
		if(string.IsNullOrEmpty(this.functionName)) { return; }

		// ターゲットが未設定なら自分自身
		if(this.target == null)
		{
			this.target = this.gameObject;
		}

		// 自分と子コンポーネントを探索して処理
		if(this.includeChildren)
		{
			// GetComponentsInChildren includes the target's own Transform, so the target gets the
			// message as well as its children.
			Transform[] widgets = this.target.GetComponentsInChildren<Transform>();
			for(int i = 0, imax = widgets.Length; i < imax; ++i)
			{
				Transform widget = widgets[i];

				widget.gameObject.SendMessage(this.functionName, this.gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		// ターゲットに対して処理
		else
		{
			this.target.SendMessage(this.functionName, this.gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion
}
