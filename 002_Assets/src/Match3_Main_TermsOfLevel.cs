/*
 * Shows the level terms over a full-screen input-blocking collider, revealing the extra objects
 * only when the previous level had a different drop-kind count. OK disables input and closes it.
 */
using UnityEngine;
using Talrora.Net;

public class Match3_Main_TermsOfLevel : MonoBehaviour 
{
	public GameObject[] go056 = null;

	private void Awake()
	{
		BoxCollider coll = this.gameObject.AddComponent<BoxCollider>();
		coll.size = new Vector3(MCCameraResizer2D.ScreenSize.x, MCCameraResizer2D.ScreenSize.y, 0f);
	}
	
	private void Start()
	{
		bool display_drop56 = false;

		tm_minigame_levelup_info_0 cache = Match3.GameData.CachedLvupInfo;
		tm_minigame_levelup_info_0_list before_levelup_info = cache.Get(Match3.GameData.Level - 1);
		if (before_levelup_info != null && before_levelup_info.drop_kind_num != Match3.GameData.LevelupInfo.drop_kind_num) {
			display_drop56 = true;
		}

		foreach (GameObject go in go056) {
			go.SetActive(display_drop56);
		}
		
		UICamera.allowInput = true;
	}

	private void OnClickOk()
	{
		UICamera.allowInput = false;
		UnityEngine.Object.Destroy(this.gameObject);
	}
}
