/*
 * Runs the boot loading screen. Start sends the player back to the title scene once a time read
 * from the localization table has passed; otherwise it runs the download sequence and the fade-in
 * side by side. StartDownload clears caches and runs DownloadAll, then reads the flags DownloadAll
 * leaves behind: it stops if a store dialog was shown, retries itself, or moves on to NextScene.
 * DownloadAll fetches the version file, checks maintenance and the app version, then updates four
 * asset managers one after another and stops at the first error. bLoadFadeEnd, set when the
 * fade-in ends, holds back both error dialogs and the scene change until then.
 */
#define US_ENSOBU_AFTER_CHANGED
#define US_KOKO_FITTING_CHANGED
#define US_GARDENING_4TH_ANNIVERSARY2

using UnityEngine;

using System;
using System.IO;
using System.Collections;

using MeldavelMC.Unity;
using Talrora;
using Talrora.Net;

public class Loading : MonoBehaviour
{
    public GameObject loadingBarGo;
    public GameObject menuLoading;

    /// <summary>
    /// Only the fade-in callback in DispLoading sets this; StartDownload polls it before showing a
    /// dialog or leaving the scene.
    /// </summary>
    bool bLoadFadeEnd = false;
    bool bError = false;
    /// <summary>
    /// Set when a store dialog replaces the normal flow; StartDownload then stops with no retry and
    /// no scene change.
    /// </summary>
    bool bEnd = false;
    bool bMaintenance = false;

    /// <summary>
    /// The code shown in the retry dialog, set by whichever step failed.
    /// </summary>
    AbstractDownloader.ResultCode lastResultCode;

    /// <summary>
    /// Counts failed runs in a row; it is reset in Start and when the failure dialog appears.
    /// </summary>
    int retryCount;

    void Awake()
    {
        bLoadFadeEnd = false;
        // The bar fills through its x scale, from 0 (empty) to 1 (full).
        loadingBarGo.transform.localScale = new Vector3(0, 1, 1);
    }

    void Start()
    {
        if (SoundPlayer.SharedInstance != null)
        {
            SoundPlayer.SharedInstance.StopBGM();
        }

        // AppCloseCheck compares the current time with a value from the localization table; once
        // that time has passed, the loader is skipped.
        if (AppCloseCheck() == true)
        {
            Fade.SharedInstance.Out(0.5f, () =>
          	{
				TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Title");
            });
            return;
        }

		MCNetConnection.LastError = string.Empty;
        UICamera.allowInput = true;
        retryCount = 0;

        // IsInitialized is set before connecting, so coming back to this scene does not connect a
        // second time.
        if (TapjoyPlugin.IsInitialized == false 
            && Application.systemLanguage == SystemLanguage.English
            && Talrora.ClientDefine.IsUseTapjoy)
        {
            TapjoyPlugin.IsInitialized = true;

            if (Application.platform == RuntimePlatform.Android)
            {
                // Both handlers unsubscribe both events, so whichever result arrives first ends
                // the subscription.
                TapjoyPlugin.connectCallSucceeded += TapjoyConnectSucceededEvent;
                TapjoyPlugin.connectCallFailed += TapjoyConnectFailedEvent;
                TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_ANDROID_APP_ID", "YOUR_TAPJOY_ANDROID_SECRET_KEY");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                TapjoyPlugin.connectCallSucceeded += TapjoyConnectSucceededEvent;
                TapjoyPlugin.connectCallFailed += TapjoyConnectFailedEvent;
                System.Collections.Generic.Dictionary<string, string> hashtable = new System.Collections.Generic.Dictionary<string, string>();
                hashtable.Add("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");
                TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_IOS_APP_ID", "YOUR_TAPJOY_IOS_SECRET_KEY", hashtable);
            }
        }

        // The two coroutines run together, so downloading starts while the screen fades in.
        StartCoroutine(this.StartDownload());
        StartCoroutine(this.DispLoading());
    }

    void TapjoyConnectSucceededEvent()
    {
        TapjoyPlugin.IsEnable = true;
        TapjoyPlugin.connectCallSucceeded -= TapjoyConnectSucceededEvent;
        TapjoyPlugin.connectCallFailed -= TapjoyConnectFailedEvent;
    }

    void TapjoyConnectFailedEvent()
    {
        TapjoyPlugin.IsEnable = false;
        TapjoyPlugin.connectCallSucceeded -= TapjoyConnectSucceededEvent;
        TapjoyPlugin.connectCallFailed -= TapjoyConnectFailedEvent;
    }

    IEnumerator DispLoading()
    {
        menuLoading.SetActive(true);
        Fade.SharedInstance.In(0.5f, () => { bLoadFadeEnd = true; });
        yield break;
    }

    IEnumerator StartDownload()
    {
        bError = false;
        lastResultCode = AbstractDownloader.ResultCode.Success;

        GameCenter.Authenticate();

		// Running network work and caches from any earlier run are cleared first, so this run
		// starts from fresh responses.
		MCNetManager.SharedInstance.StopAll();
		yield return StartCoroutine(TalroraApp.SharedInstance.ClearAllCache());
        HttpRequestClient.RemoveAllCachedResponses();

        yield return StartCoroutine(this.DownloadAll());
        if (bEnd)
        {
            yield break;
        }
        if (bError)
        {
            while (bLoadFadeEnd == false)
            {
                yield return null;
            }

            // Failures 1 to 4 restart at once; the fifth shows an OK dialog whose button restarts,
            // and counting begins again from 0.
            if (++retryCount >= 5)
            {
                retryCount = 0;
                // The message key depends on whether the failure was a connection error; the
                // numeric result code is added on a new line.
                string tag = Localization.instance.Get((lastResultCode == AbstractDownloader.ResultCode.Connection) ? "CONNECTION_ERROR_002" : "CONNECTION_ERROR_003") + "\n(" + (int)lastResultCode + ")";
                Talrora.PopUpWindowFactory.CreateOk(tag, () =>
                {
                    // The dialog can outlive this loader, so the restart is skipped if the
                    // GameObject was destroyed.
                    if (!gameObject)
                    {
                        return;
                    }
                    // StopAllCoroutines also ends the running StartDownload and any BarScale,
                    // leaving only the fresh run.
                    StopAllCoroutines();
                    StartCoroutine(this.StartDownload());
                }, false);
            }
            else
            {
                StopAllCoroutines();
                StartCoroutine(this.StartDownload());
            }

            yield break;
        }
        else if (bMaintenance)
        {
            // The maintenance popup has been dismissed by now, so the whole sequence runs again
            // and checks once more.
            StopAllCoroutines();
            StartCoroutine(this.StartDownload());
            yield break;
        }

        while (bLoadFadeEnd == false)
        {
            yield return null;
        }

        StartCoroutine(this.NextScene());
    }

    IEnumerator DownloadAll()
    {
        var vm = TalroraApp.SharedInstance.VersionManager;
        vm.LoadLocalVersion();
		vm.DownloadVersionFile(null);
        // Polls once per frame until the version request finishes.
        while (vm.IsConnecting)
        {
            yield return null;
        }

        if (vm.IsError)
        {
            // An error that is not a connection error while the network is reachable leads to the
            // store dialog; any other error counts as a failed download with the 404 code, so
            // StartDownload retries.
            if (!vm.IsConnectionError && Reachability.IsReachable ()) {
                this.DisplayNewAppDialog (vm.GetStore ());
                bEnd = true;
            } else {
                lastResultCode = AbstractDownloader.ResultCode.HttpError_404;
                bError = true;
            }
            yield break;
        }

        // A network error saved by an earlier connection is sent to the server with the device
        // UUID and device generation, then cleared so it is sent only once.
        if (!string.IsNullOrEmpty (MCNetConnection.LastError)) {
            var sendDebug_req = Talrora.Net.TalroraNetCommand.REQ_SET_DEBUG_DATA.ToRequest () as Talrora.Net.ReqSetDebugData;
			sendDebug_req.text_0 = MCNetConnection.LastError;
            sendDebug_req.text_1 = KeyChainBinding.GetItem(Talrora.ClientDefine.UuidKey);
            sendDebug_req.text_2 = UnityEngine.iPhoneSettings.generation.ToString();
            sendDebug_req.Connect();
			MCNetConnection.LastError = string.Empty;
        }

        // CheckMaintenance can set bError or bMaintenance, and either one ends this run for
        // StartDownload to handle.
        yield return StartCoroutine(this.CheckMaintenance());
        if (bError || bMaintenance)
        {
            yield break;
        }

        // バージョンチェックでエラー(引っかかり)
        if (vm.CheckAppVersion() == true)
        {
            this.DisplayNewAppDialog(vm.GetStore());
            bEnd = true;
            yield break;
        }

        // The four managers download in this fixed order, each after the previous one has
        // finished; the first error ends the run.
        yield return StartCoroutine(DownLoad(TalroraApp.SharedInstance.ItemTemplateManager, vm));
        if (bError)
        {
            yield break;
        }

        yield return StartCoroutine(DownLoad(TalroraApp.SharedInstance.MapAssetManager, vm));
        if (bError)
        {
            yield break;
        }

        yield return StartCoroutine(DownLoad(TalroraApp.SharedInstance.LocalizeAssetManager, vm));
        if(bError)
        {
            yield break;
        }

        yield return StartCoroutine(DownLoad(TalroraApp.SharedInstance.GachaAssetManager, vm));
        if (bError)
        {
            yield break;
        }

        // When the products version has changed, the saved async request file is deleted.
        if (vm.CheckVersion(Talrora.Net.VersionType.PRODUCTS) == true)
        {
            TalroraRequestManager.SharedInstance.DeleteAsyncFile(true);
        }

        // Waits for the authentication started at the top of StartDownload.
        yield return StartCoroutine(GameCenterLogin());
        
        //最後にバージョン情報書き換え
        vm.SaveRemoteVersion();

        TalroraApp.SharedInstance.ItemTemplateManager.LoadAll();
    }

    /// <summary>
    /// The message key depends on whether a store address was given. The OK callback opens the
    /// store, quits and returns to the boot scene only when store is not null.
    /// </summary>
    void DisplayNewAppDialog (string store)
    {
        string message = string.IsNullOrEmpty (store) ? "CONNECTION_ERROR_000" : "CONNECTION_ERROR_007";

        Talrora.PopUpWindowFactory.CreateOkLocalize (message, () => {
            if (store != null) {
                Application.OpenURL (store);
                Application.Quit ();
                TalroraApp.SharedInstance.SceneManager.GoToScene ("Scene_Boot");
            }
        }, false);
    }

    IEnumerator CheckMaintenance()
    {
        Talrora.Net.ReqApiBase req = null;

        bMaintenance = false;
        string gid = GameCenter.GameCenterId;
        string uuid = string.Empty;

        // The device UUID is read from the keychain. On first run a new GUID is written as 32 hex
        // digits without dashes, and it is used for this request even if saving it fails.
        uuid = KeyChainBinding.GetItem(Talrora.ClientDefine.UuidKey);
        if (string.IsNullOrEmpty(uuid))
        {
            uuid = System.Guid.NewGuid().ToString().Replace("-", string.Empty);
            if (KeyChainBinding.SetItem(Talrora.ClientDefine.UuidKey, uuid) == false)
            {
                MCDebug.Log("failed save uuid");
            }
        }

        var tmp = Talrora.Net.TalroraNetCommand.REQ_GET_MAINTENANCE_GID_UUID.ToRequest() as Talrora.Net.ReqGetMaintenanceGidUuid;
        tmp.gid = gid;
        tmp.uuid = uuid;
        req = tmp;

        req.Connect();
        while (req.IsConnecting)
        {
            yield return null;
        }

        bool bFinished = false;

        if (req.IsError)
        {
            // エラー 6 はメンテナンス中
            if (req.Response != null && req.Response.ResultCode == Talrora.Net.ServerResultCode.SERVER_MAINTENANCE_ERR)
            {
                // bMaintenance makes StartDownload run again once the popup is dismissed, instead
                // of counting a retry.
                bMaintenance = true;
                Talrora.PopUpWindowFactory.CreateOkLocalize("CONNECTION_ERROR_010", () =>
                {
                    bFinished = true;
                }, false);
                while (bFinished == false)
                {
                    yield return null;
                }
                yield break;
            }
            // Any other request error counts as a failure with the 400 code.
            bError = true;
            lastResultCode = AbstractDownloader.ResultCode.HttpError_400;
            yield break;
        }

        // A response without the maintenance flag entry is also treated as a failure.
        var roc_maintenance_flag = req.Response.Result[Talrora.Net.ServerClassCode.roc_maintenance_flag] as Talrora.Net.roc_maintenance_flag;
        if (roc_maintenance_flag == null)
        {
            bError = true;
            lastResultCode = AbstractDownloader.ResultCode.HttpError_400;
            yield break;
        }

        // Only a flag of exactly 1 means maintenance; any other value continues normally.
        if (roc_maintenance_flag.maintenance_flag != (uint)1)
        {
            yield break;
        }

        bMaintenance = true;

        // Waits until the maintenance screen calls back; StartDownload then restarts the sequence.
        Maintenance.Create(() =>
        {
            bFinished = true;
        });
        while (bFinished == false)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Runs one manager's version check and download while animating the bar, and returns when the
    /// manager stops connecting. Failures come back through the callback as bError and
    /// lastResultCode.
    /// </summary>
    IEnumerator DownLoad(Talrora.Net.AbstractAssetManager manager, Talrora.Net.VersionManager vm)
    {
        loadingBarGo.transform.localScale = new Vector3(0, 1, 1);
        manager.CheckVersionAndDownload(vm, (AbstractDownloader.ResultCode resultCode) =>
		{
            if (resultCode != AbstractDownloader.ResultCode.Success)
            {
                // Stopping the manager ends IsConnecting, which releases the wait loop below.
                manager.StopAll();
                bError = true;
                lastResultCode = resultCode;
			}
        });

        // Started by name so that StopCoroutine with the same string can end it below.
        StartCoroutine("BarScale", manager);

        while (manager.IsConnecting)
        {
            yield return null;
        }

        StopCoroutine("BarScale");

        yield return null;
    }

    /// <summary>
    /// Keeps the bar still until progress first rises above 0, then eases it toward the progress
    /// each frame until the manager stops connecting.
    /// </summary>
    IEnumerator BarScale(AbstractDownloader manager)
	{
        while (manager.DownloadedProgress <= 0.0f)
        {
            yield return null;
        }


		while (true)
		{
            if (!manager.IsConnecting)
			{
				yield break;
			}

			var value = manager.DownloadedProgress;
			value = Mathf.Clamp01(value);

			var scale = loadingBarGo.transform.localScale;
			if (scale.x != value)
			{
				// Each frame closes 20% of the gap. With the bar at 0 and progress 0.5, x goes
				// 0.1, 0.18, 0.244 and so on, and snaps to the target once the remaining gap is
				// under the threshold. A drop in progress gives a negative gap, which snaps at
				// once.
				scale.x += (value - scale.x) * 0.2f;
				if ((value - scale.x) < 0.0017793594f)
				{
					scale.x = value;
				}
                
				loadingBarGo.transform.localScale = scale;
			}

			yield return null;
		}
	}

    IEnumerator NextScene()
    {
        // Fills the bar before the text is loaded and the screen fades out.
        loadingBarGo.transform.localScale = new Vector3(1, 1, 1);

        yield return StartCoroutine(this.LoadLocalize());

        Fade.SharedInstance.Out(0.5f, () =>
        {
			TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Title");
        });
    }

    IEnumerator LoadLocalize()
    {
        // A local flag, separate from the bEnd field, that marks when the load callback has run.
        bool bEnd = false;
        UnityEngine.Object _bundle = null;
        TalroraApp.SharedInstance.LocalizeAssetManager.Load("Localization" + Talrora.ClientDefine.AssetBundleExtension, (UnityEngine.Object bundle, bool IsError) =>
        {
            if (bundle == null || IsError == true)
            {
                MCDebug.LogError("load localized text failed!");
            }
            else
            {
                Localization localize = (Localization)GameObject.FindObjectOfType(typeof(Localization));
                if (localize != null)
                {
                    // The old Localization object is destroyed so the bundle's copy can replace
                    // it; if the load failed, the old one stays.
                    GameObject.Destroy(localize.gameObject);
                }
                _bundle = bundle;
            }
            bEnd = true;
        });
        while (bEnd == false)
        {
            yield return null;
        }

        // Unity destroys objects at the end of the frame, so this waits until the old Localization
        // is gone before creating the new one, which prevents two copies.
        yield return null;
        if (_bundle != null)
        {
            while (GameObject.FindObjectOfType(typeof(Localization)) != null)
            {
                yield return null;
            }
            GameObject.Instantiate(_bundle);
        }

        // Runs even when the bundle failed to load.
        LocalizationHelper.SetDeviceLanguage();
    }
    
    IEnumerator GameCenterLogin()
    {
        while (GameCenter.IsAuthenticating)
        {
            yield return null;
        }
    }
    
    /// <summary>
    /// Returns true once the current UTC time, in seconds since 1970, is past the number stored
    /// under NOTIFICATION_006. If that text does not parse, val stays 0 and the result is true.
    /// </summary>
    bool AppCloseCheck()
    {
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        double now = (DateTime.UtcNow - epoch).TotalSeconds;
        double val = 0;
        double.TryParse(Localization.instance.Get("NOTIFICATION_006"), out val);

        if (now > val)
        {
            return true;
        }

        return false;
    }
}
