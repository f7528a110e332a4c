//
//  駅スタンプラリー
//

using UnityEngine;
using System.Collections;

/// <summary>
/// 駅スタンプラリー
/// </summary>
public class LoginStampInformation : MonoBehaviour
{
	#region Public-variables

	public UISprite spriteThumbnail;
	public UISysFontLabel labelExplanation;
	
	#endregion

	#region Private-variable

	/// <summary>
	/// Init must set loginStamp before Start's coroutine reads its atlas and BonusInfo.
	/// </summary>
	private LoginStamp		loginStamp;
	private uint			item_id;
	/// <summary>
	/// bDestroy is set by OnClickOk. WaitFinish polls it, and SetSprite checks it after its wait.
	/// </summary>
	private bool			bDestroy = false;
	
	#endregion
	
	#region Function

	/// <summary>
	/// ログインボーナス情報
	/// </summary>
	public void Init(LoginStamp parent)
	{
		loginStamp = parent;
		
		// The name key is built from the main item's template id as 8 hex digits.
		string itemName = Localization.instance.Get("ITEM_NAME_" + loginStamp.BonusInfo.main_item_template_id.ToString("X8"));
		// LOGIN_015 receives max_count as {0} and the item name as {1}.
		labelExplanation.Text = string.Format(Localization.instance.Get("LOGIN_015"), loginStamp.BonusInfo.max_count, itemName);
	}
	
	#endregion

	#region Unity-callback

	void Start()
	{
		bDestroy = false;
		StartCoroutine(SetSprite());
	}
	
	IEnumerator SetSprite()
	{
		// スプライトアトラスがまだ読み込み中ならばとりあえず待機
		while (loginStamp.ItemThumbnailAtlas == null)
		{
			yield return null;
		}
		
		if (bDestroy) { yield break; }
		
		// このオブジェクトのOriginalScaleでSpriteが写像される
		Vector3 baseScale = spriteThumbnail.transform.localScale;
		
		spriteThumbnail.enabled = true;
		spriteThumbnail.atlas = loginStamp.ItemThumbnailAtlas;
		// The thumbnail sprite name is the same 8-digit hex id followed by "_th".
		spriteThumbnail.spriteName = loginStamp.BonusInfo.main_item_template_id.ToString("X8") + "_th";
		spriteThumbnail.MakePixelPerfect();
		GameObjectUtil.FixThumbnailAtlasScale(spriteThumbnail.transform);
		GameObjectUtil.FixScale(baseScale, spriteThumbnail.transform);
	}
	
	#endregion

	#region Coroutine

	/// <summary>
	/// 終了を待機する
	/// </summary>
	/// <returns></returns>
	public IEnumerator WaitFinish()
	{
		while (!bDestroy)
		{
			yield return null;
		}
	}

	#endregion

	#region UI-Event-callback

	private void OnClickOk()
	{
		bDestroy = true;
		Destroy(this.gameObject);
	}
	
	#endregion

}
