/*
 * Application root object. Awake publishes SharedInstance and creates the scene and version
 * managers. Start creates the four asset bundle managers and the item template manager, then sets
 * IsInitialized, so code that needs those managers should wait for that flag. Going to the
 * background saves data through SaveDataManager.
 */
using UnityEngine;
using System.Collections;
using Talrora;
using Talrora.Net;

public class TalroraApp : MonoBehaviour
{
	public static TalroraApp SharedInstance { get; private set; }

	public bool IsInitialized { get; private set; }

	public SceneManager SceneManager { get; private set; }
	public VersionManager VersionManager { get; private set; }

	public AssetBundleManager CharaAssetManager { get; private set; }
	public AssetBundleManager MapAssetManager { get; private set; }
	public AssetBundleManager LocalizeAssetManager { get; private set; }
	public AssetBundleManager GachaAssetManager { get; private set; }

	public ItemTemplateManager ItemTemplateManager { get; private set; }

	private SysAlert sysAlert;

	private void Awake () {
		SceneManager = new SceneManager ();
		VersionManager = new VersionManager ();
		SharedInstance = this;
	}

	private void Start () {
		// Only the chara manager is created with the third argument true.
		this.CharaAssetManager = new AssetBundleManager (VersionType.chara, ClientDefine.LocalCharaAssetBundleDirectory, true);
		this.MapAssetManager = new AssetBundleManager (VersionType.map, ClientDefine.LocalMapAssetBundleDirectory, false);
		this.LocalizeAssetManager = new AssetBundleManager (VersionType.localize, ClientDefine.LocalLocalizeAssetBundleDirectory, false);
		this.GachaAssetManager = new AssetBundleManager (VersionType.gacha, ClientDefine.LocalGachaAssetBundleDirectory, false);
		
		this.ItemTemplateManager = new ItemTemplateManager ();

		IsInitialized = true;
	}

	private void Update () {
	}

	private void OnApplicationPause (bool pause) {
	   if(pause) {
			//バックグラウンド
			SaveDataManager.Save ();
		} else {
			//フォアグラウンド
		}
	}

	private void OnApplicationQuit () {
	}

	/// <summary>
	/// Stops the map, localize, gacha and template managers, then clears the three bundle caches
	/// one after another, each waiting for the previous one. The chara manager is neither stopped
	/// nor cleared.
	/// </summary>
	public IEnumerator ClearAllCache () {
		this.MapAssetManager.StopAll ();
		this.LocalizeAssetManager.StopAll ();
		this.GachaAssetManager.StopAll ();
		this.ItemTemplateManager.StopAll ();
		
		// バックグラウンドで配信するのでクリアを呼ぶ
		yield return StartCoroutine (MapAssetManager.ClearCacheAll (null));
		yield return StartCoroutine (LocalizeAssetManager.ClearCacheAll (null));
		yield return StartCoroutine (GachaAssetManager.ClearCacheAll (null));
		
	}
}
