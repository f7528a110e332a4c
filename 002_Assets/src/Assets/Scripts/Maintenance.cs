/*
 * Fetches the maintenance window from the server, converts its start and end times from Unix
 * seconds to local time, and shows them in an OK popup. Create builds a host GameObject and stores
 * the callback before Unity calls Start. Start blocks UI input and runs the request coroutine.
 * After the inner request coroutine finishes, bError and the network cache decide whether a popup
 * appears. On either failure, input is re-enabled, no popup is shown and the object stays in the
 * scene. Closing the popup runs the callback and destroys the object.
 */
using System;
using System.Collections;
using Talrora;
using UnityEngine;
using Talrora.Net;
using Talrora.Net.Cache;
using MeldavelMC.Unity;

public class Maintenance : MonoBehaviour {

	/// <summary>
	/// Set only by the inner Req coroutine when the request fails, and read by the outer Req after
	/// it has waited on that coroutine.
	/// </summary>
	bool bError;

	public static void Create(System.Action endPopupDelegate = null) {
		GameObject go = new GameObject("Maintenance");
		Maintenance maintenance = go.AddComponent<Maintenance>();

		maintenance.EndPopupDelegate = endPopupDelegate;
	}

	private System.Action EndPopupDelegate;

	private string maintenanceText;
	private string maintenanceStartTime;
	private string maintenanceEndTime;

	void Start() {
		UICamera.allowInput = false;

		StartCoroutine(Req());
	}

	IEnumerator Req() {
		ReqGetMaintenance req = (ReqGetMaintenance)TalroraNetCommand.REQ_GET_MAINTENANCE.ToRequest();
		req.language_id = 0u;

		// Yielding on the nested coroutine makes this method wait until the connection has
		// finished and bError holds its final value.
		yield return StartCoroutine(Req(req));

		if (bError) {
			UICamera.allowInput = true;
			yield break;
		}

		// The reply is read back from the shared cache instead of from the request object, so a
		// missing entry ends the flow the same way an error does.
		roc_maintenance_info rocMaintenanceInfo = (roc_maintenance_info)Talrora.Net.Cache.TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_maintenance_info);
		if (rocMaintenanceInfo == null)
		{
			MCDebug.Log("[Notice]Required RO not found.\nRO={roc_maintenance_info}");
			UICamera.allowInput = true;
			yield break;
		}

		DateTime utcMaintenanceStartTime = FromUnixTime((ulong)rocMaintenanceInfo.start_time);
		DateTime utcMaintenanceEndTime = FromUnixTime((ulong)rocMaintenanceInfo.end_time);

		MCDebug.Log("utc maintenance start time=" + utcMaintenanceStartTime.ToString("yyyy/MM/dd HH:mm:ss"));
		MCDebug.Log("utc maintenance end time=" + utcMaintenanceEndTime.ToString("yyyy/MM/dd HH:mm:ss"));

		var localTimeZone = TimeZone.CurrentTimeZone;

		var localMaintenanceStartTime = localTimeZone.ToLocalTime(utcMaintenanceStartTime);
		var localMaintenanceEndTime = localTimeZone.ToLocalTime(utcMaintenanceEndTime);

		MCDebug.Log("local maintenance start time=" + localMaintenanceStartTime.ToString("yyyy/MM/dd HH:mm:ss"));
		MCDebug.Log("local maintenance end time=" + localMaintenanceEndTime.ToString("yyyy/MM/dd HH:mm:ss"));

		string currentLanguageTimeFormat;
		// Japanese gets a year-first pattern, while English and every other language fall through
		// to the same month-first pattern.
		switch (NCLanguageHelper.GetCurrentLanguage())
		{
		case NCLanguage.Japanese:
			currentLanguageTimeFormat = "yyyy/MM/dd HH:mm";
			break;

		case NCLanguage.English:
			currentLanguageTimeFormat = "MM/dd/yyyy HH:mm";
			break;

		default:
			currentLanguageTimeFormat = "MM/dd/yyyy HH:mm";
			break;
		}

		maintenanceText = Localization.instance.Get("CONNECTION_ERROR_011");
		maintenanceStartTime = localMaintenanceStartTime.ToString(currentLanguageTimeFormat);
		maintenanceEndTime = localMaintenanceEndTime.ToString(currentLanguageTimeFormat);

		//ダイアログを通知(エラーで閉じれる)
		CreatePopupMaintenance();

		UICamera.allowInput = true;
	}

	IEnumerator Req(ReqApiBase req) {
		req.Connect(null, 1000);

		// Polls once per frame until the request reports it is no longer connecting.
		while (req.IsConnecting) {
			yield return null;
		}

		if (req.IsError) {
			bError = true;

			yield break;
		}
	}

	void CreatePopupMaintenance()
	{
		PopUpWindowFactory.CreateOk(maintenanceText + "\n\n" + maintenanceStartTime + "~" + maintenanceEndTime, DidEndDialog, false);
	}

	/// <summary>
	/// Invoked by the popup's OK button; it runs the optional callback first and then destroys the
	/// host GameObject.
	/// </summary>
	private void DidEndDialog() {
		MCDebug.Log("tapped ok button.");

		if (EndPopupDelegate != null)
		{
			EndPopupDelegate();
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// Adds the given seconds to MCSystem.UnixEpoch; for example, 3600 gives a time one hour after
	/// that epoch.
	/// </summary>
	public static DateTime FromUnixTime(ulong unixTime) {
		//時刻変換 UNIX->C#
		DateTime unixEpoch = MCSystem.UnixEpoch;
		return unixEpoch.AddSeconds(unixTime);
	}
}
