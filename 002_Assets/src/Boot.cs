using System.Collections;
using UnityEngine;
using MeldavelMC.Unity;

/// <summary>
/// Scene_Boot のルート: 常駐オブジェクトを作ってシーンをまたいで残し、Scene_Loading へ進む
/// </summary>
public class Boot : MonoBehaviour
{
	private IEnumerator Start()
	{
		if (TalroraApp.SharedInstance == null)
		{
			GameObject app = new GameObject("TalroraApp");
			DontDestroyOnLoad(app);
			app.AddComponent<MCNetManager>();
			app.AddComponent<TalroraApp>();
			app.AddComponent<TalroraRequestManager>();
			app.AddComponent<SoundPlayer>();
			app.AddComponent<Fade>();
			app.AddComponent<ReceiptIDCacheManager>();
			app.AddComponent<StoreKitEventListener>();
			new GameObject("ApplicatinEventsBridge").AddComponent<ApplicatinEventsBridge>();
			LocalizationHelper.SetDeviceLanguage();

			GameObject uiCamera = new GameObject("UICamera");
			DontDestroyOnLoad(uiCamera);
			// NGUI's UI camera draws the UI layer (0) only: the town's game camera is the one found for the map's layer.
			uiCamera.AddComponent<Camera>().cullingMask = 1 << 0;
			uiCamera.AddComponent<UICamera>();
			uiCamera.AddComponent<MCCameraResizer2D>();
		}
		while (!TalroraApp.SharedInstance.IsInitialized)
		{
			yield return null;
		}
		TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Loading");
	}
}
