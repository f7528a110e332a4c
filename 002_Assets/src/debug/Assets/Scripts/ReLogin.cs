/*
 * Logs in again with the last saved login, replays any saved async request queue, reloads all game
 * data and sends the device token, then fades to the news or main scene. Start adds a
 * RequestHelper and runs Req, while a fade-in sets bFadeFinish; Req waits on that flag before its
 * final steps. BarScale runs alongside Req and draws progress from counters that Req and the
 * RequestHelper update. Req stops BarScale by name when loading ends or the game data request
 * fails.
 */
using UnityEngine;
using System.Collections;
using Talrora;
using Talrora.Net;
using Talrora.Net.Cache;
using MeldavelMC.Unity;


/// <summary>
/// 再ログインScript
/// </summary>
public class ReLogin : MonoBehaviour
{
	/// <summary>
	/// ロードバー
	/// </summary>
	public Transform loadBar;
	
	/// <summary>
	/// Set by the fade-in callback in Start; Req polls it so the token update and fade-out never
	/// start during the fade-in.
	/// </summary>
	bool bFadeFinish;
	RequestHelper reqHelper;
	/// <summary>
	/// Counts the one request outside the RequestHelper, the device-token update, which matches the
	/// +1 in the BarScale denominator.
	/// </summary>
	int finishedAddReqs;
	int finishedSavedReq;
	int savedReqCount;


	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		reqHelper = gameObject.AddComponent<RequestHelper>();
		StartCoroutine(Req());

		bFadeFinish = false;
		Fade.SharedInstance.In(0.5f, delegate()
		{
			bFadeFinish = true;
			UICamera.allowInput = true;
		});
	}


	/// <summary>
	/// Req this instance.
	/// </summary>
	IEnumerator Req()
	{
		loadBar.localScale = new Vector3(0.0f, 1.0f, 1.0f);

		finishedSavedReq = 0;
		savedReqCount = 0;
		// Started by string name because StopCoroutine with a string only stops coroutines started
		// that way.
		StartCoroutine("BarScale");

		while (TalroraRequestManager.SharedInstance.IsRequest)
		{
			yield return null;
		}

		var req = ReqLoginHelper.LoginByLastLogin();
		if (req == null)
		{
			yield break;
		}

		while (req.IsConnecting)
		{
			yield return null;
		}
		
		// Only the maintenance result code leads anywhere; any other error, or no cached result,
		// ends the coroutine and leaves the screen as it is.
		if (req.IsError)
		{
			if (TalroraNetCache.SharedInstance.ResultBase == null)
			{
				yield break;
			}

			var resCode = TalroraNetCache.SharedInstance.ResultBase.ResultCode.ToResult();
			if (resCode == ServerResultCode.SERVER_MAINTENANCE_ERR)
			{
				// メンテナンス
				Maintenance.Create(() =>
				{
					Fade.SharedInstance.Out(0.5f, () =>
					{
						TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Title");
					});
				});
			}
			yield break;
		}

		ReqApiBase.CurrentPlayerID = TalroraNetCache.SharedInstance.ResultBase.PlayerID;
		GameDataManager.SetLoginPlayer((roc_login_player)req.Response.Result[ServerClassCode.roc_login_player]);

		TalroraRequestManager.SharedInstance.IsAsyncQueueSavable = true;
		TalroraRequestManager.SharedInstance.IsForceIgnoreServerError = true;

		TalroraRequestManager.SharedInstance.LoadAsyncQueue();
		TalroraRequestManager.SharedInstance.CheckPlayerIdAsyncReq(ReqApiBase.CurrentPlayerID);
		TalroraRequestManager.SharedInstance.ForceRequestAsync();

		// One frame passes so IsRequest reflects the forced send before the saved-request count is
		// taken.
		yield return null;

		if (TalroraRequestManager.SharedInstance.IsRequest)
		{
			savedReqCount = TalroraRequestManager.SharedInstance.RequestCount;
			while (TalroraRequestManager.SharedInstance.IsRequest)
			{
				finishedSavedReq = savedReqCount - TalroraRequestManager.SharedInstance.RequestCount;
				yield return null;
			}
		}

		reqHelper.RequestGameDataAll();
		while (reqHelper.IsBlocking)
		{
			yield return null;
		}

		// On failure the bar stops where it is and no scene change follows.
		if (reqHelper.FailedReq != null)
		{
			StopCoroutine("BarScale");
			yield break;
		}

		while (bFadeFinish == false)
		{
			yield return null;
		}

		// PUSHトークンを更新
		yield return StartCoroutine(ReqUpdateDeviceToken());
		finishedAddReqs++;
		
		StopCoroutine("BarScale");
		loadBar.localScale = Vector3.one;
		
		TalroraRequestManager.SharedInstance.IsForceIgnoreServerError = false;

		// マップオブジェクト配置・倉庫データ読み込み
		MapObjectPutList.Init();
		MapObjectPutList.Load();
		MapObjectWarehouseList.Load();

		Fade.SharedInstance.Out(0.5f, () =>
		{
			UICamera.allowInput = false;
			if (Scene_News.IsShowNews() == true)
			{
				TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_News");
			}
			else
			{
				TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_GameMain");
			}
		});
	}


	/// <summary>
	/// BarScale this instance.
	/// </summary>
	IEnumerator BarScale()
	{
		loadBar.localScale = new Vector3(0.0f, 1.0f, 1.0f);

		while (true)
		{
			if (reqHelper.ReqMaxCount > 0)
			{
				// Finished over total requests: with 5 of 10 helper requests done, the token
				// update pending and 4 of 4 saved requests done, the target is 9/15 = 0.6.
				float scaleX2 = (float)(reqHelper.ReqFinishCount + finishedAddReqs + finishedSavedReq) / (float)(reqHelper.ReqMaxCount + 1 + savedReqCount);
				Vector3 scale = loadBar.localScale;
				if (scale.x != scaleX2)
				{
					// Moves 20% of the gap each frame (from 0 toward 0.6: 0.12, then 0.216) and
					// snaps once the gap is under the threshold; a target below the current width
					// gives a negative gap and snaps at once.
					scale.x += (scaleX2 - scale.x) * 0.2f;
					if ((scaleX2 - scale.x) < 0.0017793594f)
					{
						scale.x = scaleX2;
					}
					loadBar.localScale = scale;
				}
			}
			yield return null;
		}
	}


	/// <summary>
	/// PUSHトークンを更新
	/// </summary>
	IEnumerator ReqUpdateDeviceToken()
	{
		MCDebug.Log("deviceToken=" + (UnityEngine.NotificationServices.deviceToken != null ? System.BitConverter.ToString(UnityEngine.NotificationServices.deviceToken).Replace("-", string.Empty) : "null"));
		MCDebug.Log("registrationError=" + UnityEngine.NotificationServices.registrationError);

		ReqUpdateDeviceTokenIos req = TalroraNetCommand.REQ_UPDATE_DEVICE_TOKEN_IOS.ToRequest() as ReqUpdateDeviceTokenIos;
		// The token bytes become an uppercase hex string without dashes, or an empty string when
		// there is no token.
		req.device_token = UnityEngine.NotificationServices.deviceToken != null ? System.BitConverter.ToString(UnityEngine.NotificationServices.deviceToken).Replace("-", string.Empty) : string.Empty;
		req.language_id = (int)NCLanguageHelper.GetCurrentLanguage();
		// Push stays enabled (1) unless the PushNotifDisable preference is exactly 1.
		req.is_push_notification = (uint)((PlayerPrefs.GetInt("PushNotifDisable") != 1) ? 1 : 0);

		req.Connect();
		while (req.IsConnecting)
		{
			yield return null;
		}
	}
}
