/*
 * Shows the name and a random comment for a character object passed in through Init before Start
 * runs. It loads that character's model bundle into the thumbnail slot, showing only the looping
 * idle child. Update pans the camera toward the character each frame until the object is gone.
 */
using UnityEngine;

public class SubWindowCharacter : SubWindow
{
	public		UISysFontLabel	labelCharaName;
	public		UISysFontLabel	labelCharaText;
	public		Transform		transThumbnail;
	
	private			CharacterObject	characterObject;

	public	void	Init(CharacterObject _characterObject)
	{
		characterObject	= _characterObject;
	}
	
	#region Script lifecycle
	
	private void Start()
	{
		labelCharaName.Text	= Localization.instance.Get("CHARA_NAME_"+characterObject.Item.Id.ToString("X8"));

		var	comment_id	= GetCharacterComment((int)characterObject.Item.Id);
		// When no comment matches, GetCharacterComment returns 0 and the key becomes
		// "CHARA_TEXT_00000000".
		labelCharaText.Text	= Localization.instance.Get("CHARA_TEXT_"+comment_id.ToString("X8"));;

		TalroraApp.SharedInstance.CharaAssetManager.Load(characterObject.Item.Id.ToString("x8")+Talrora.ClientDefine.AssetBundleExtension,
			(bundle, IsError) =>
			{
				if(IsError || bundle == null) return;
				if(bDestroy) return;
				var	o = Instantiate(bundle) as GameObject;
				o.transform.parent	= transThumbnail;
				o.transform.localPosition = new Vector3(0, 0, 0);
				o.layer	= 0;
				// Iterating a Transform visits only direct children, so only the idle child is
				// shown with looping animation; every other child is hidden, and deeper
				// descendants keep their layer.
				foreach(Transform trans in o.transform)
				{
					if(trans.gameObject.name == "f_idle00_r"){
						trans.gameObject.SetActive(true);
						Animation	anim	= trans.gameObject.GetComponent<Animation>();
						if(anim != null) anim.wrapMode	= WrapMode.Loop;
					}else{
						trans.gameObject.SetActive(false);
					}
					trans.gameObject.layer	= 0;
				}
			}
		);
	}

	private void Update()
	{
		// インスタンス消滅の確認
		if(!characterObject)
		{
			return;
		}
		
		// Uses the world position, unlike the building and flower windows, which use
		// localPosition.
		Vector3	vPos	= CameraController.CameraClipingClamp(
			GetWorldOffsetScreenPoint(
				characterObject.transform.position,
				new Vector3(-160.0f, -48.0f, 0.0f)
			)
		);
		CameraFocus(vPos);
	}
	
	#endregion
	
	#region commentData

	//レベル、ペットに該当するコメント一覧からランダムでコメント一覧の値を返す
	private	int	GetCharacterComment(int characterID)
	{
		var	commentList	= new System.Collections.Generic.List<int>();
		var commentDB	= TalroraApp.SharedInstance.ItemTemplateManager.Get<Talrora.Net.tm_comment_list>();
		for(int i = 0; i < commentDB.items.Length; i++)
		{
			var item	= commentDB.items[i];
			// 該当ペットかの判定
			if(item.character_id != characterID)	continue;
			// 該当レベルかかの判定
			var	prettyValue	= Map.prettyValue[item.pretty_type];
			// The range is inclusive at both ends: with min 10, max 20 and a current value of 20,
			// the comment is kept.
			if(item.pretty_min > prettyValue)	continue;
			if(item.pretty_max < prettyValue)	continue;
			commentList.Add(item.comment_id);
		}
		if(commentList.Count == 0)	return 0;
		// The integer Range excludes its upper bound, so each matching comment is equally likely.
		var	rand				= UnityEngine.Random.Range(0, commentList.Count);
		return commentList[rand];
	}
	#endregion
}
