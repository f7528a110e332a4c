/*
 * Sets up the level-up screen: it starts three thumbnail atlas loads, adds a list item under the
 * grid for each unlock row of type 0 whose value equals the town level, then fades in and allows
 * input. The back button blocks input, fades out and pops the scene.
 */
using UnityEngine;
using System;
using Talrora;
using Talrora.Net;

/// <summary>
/// Scene_Levelup のルート: 新しい町レベルで解放されるもの (tm_unlock_trigger_info) を並べ、押したシーンへ戻る
/// </summary>
public class Levelup : MonoBehaviour
{
	public GameObject listItemPrefab = null;
	public UIGrid grid = null;
	public UISysFontLabel labelLevel = null;

	public UIAtlas ItemThumbnailAtlas { get; private set; }
	public UIAtlas GardeningThumbnailAtlas { get; private set; }
	public UIAtlas RoofDecoThumbnailAtlas { get; private set; }

	/// <summary>
	/// Set on destroy so that atlas loads finishing afterwards do not instantiate under a destroyed
	/// object.
	/// </summary>
	private bool bDestroy = false;

	private void OnDestroy()
	{
		bDestroy = true;
	}

	private void Start()
	{
		LoadAtlas("Thm_Building_Atlas", (UIAtlas atlas) => { ItemThumbnailAtlas = atlas; });
		LoadAtlas("Thm_Gardening_Atlas", (UIAtlas atlas) => { GardeningThumbnailAtlas = atlas; });
		LoadAtlas("Thm_RoofDeco_Atlas", (UIAtlas atlas) => { RoofDecoThumbnailAtlas = atlas; });

		int level = GameDataManager.TownInfo.level;
		labelLevel.Text = level.ToString();

		tm_unlock_trigger_info unlockInfo = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_unlock_trigger_info>();
		if (unlockInfo != null)
		{
			foreach (tm_unlock_trigger_info_list item in unlockInfo.items)
			{
				// unlock_type 0: 町レベルで解放
				if (item.unlock_type != 0 || item.unlock_value != level)
				{
					continue;
				}
				GameObject go = Instantiate(listItemPrefab) as GameObject;
				go.transform.parent = grid.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				go.GetComponent<LevelupListItem>().InitWithItem(item, this);
			}
		}
		// Runs once all items are parented, so the grid lays them all out in one pass.
		grid.Reposition();

		Fade.SharedInstance.In(0.5f);
		UICamera.allowInput = true;
	}

	private void OnClickBack()
	{
		// Input stays off during the fade, so a second press cannot start another fade and pop.
		UICamera.allowInput = false;
		Fade.SharedInstance.Out(0.5f, () =>
		{
			TalroraApp.SharedInstance.SceneManager.PopScene(null);
		});
	}

	private void LoadAtlas(string fileName, Action<UIAtlas> didLoad)
	{
		TalroraApp.SharedInstance.MapAssetManager.Load(fileName + ClientDefine.AssetBundleExtension, (UnityEngine.Object bundle, bool IsError) =>
		{
			if (IsError || bundle == null || bDestroy)
			{
				return;
			}
			GameObject go = Instantiate(bundle) as GameObject;
			// The atlas instance is parented to this object, so it is destroyed together with the
			// screen.
			go.transform.parent = transform;
			didLoad(go.GetComponent<UIAtlas>());
		});
	}
}
