/*
 * Schedules and clears local notifications around the app's lifecycle. One instance persists
 * across scenes; it clears notifications and the badge on start and resume, and on pause or quit
 * either reschedules reminders or clears them, as AppCloseCheck decides. Rescheduling cancels
 * everything first. It then queues the earliest flower and building finish times from
 * MapObjectPutList and fixed day-based reminders, unless the PlayerPrefs opt-out key is nonzero.
 */
using System;
using UnityEngine;
using MeldavelMC.Unity;

public class ApplicatinEventsBridge : MonoBehaviour 
{
	public static ApplicatinEventsBridge instance=null;
	
	void Awake()
	{
		// The first instance survives scene loads and later copies destroy their own GameObject;
		// ClearNotification below runs in both branches.
		if( instance == null )
		{
			instance = this;	
			
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy (gameObject);
		}
		
		// 起動時に通知とバッジを削除
		ClearNotification();
	}
	
	void OnApplicationPause(bool bEvent)
	{
		// Pausing schedules reminders and resuming clears them, so notifications stand only while
		// the app is in the background.
		if(bEvent)
		{
			if(!AppCloseCheck()){
				PushLocalNotification();
			}else{
				ClearNotification();
			}
		}
		else
		{
			ClearNotification();
		}
	}
	
	//アップリケーションを閉じたときの動作
	private void OnApplicationQuit()
	{
		if(!AppCloseCheck()){
			PushLocalNotification();
		}else{
			ClearNotification();
		}
	}
	
	private void PushSchedule(int id, long sec, string body)
	{
		// Zero is what the two finder methods return when no item matches, so nothing is queued.
		if ( sec == 0 )
			return ; // 予約しない
		
		LocalNotification notif = new LocalNotification();
		notif.applicationIconBadgeNumber = 1;
		notif.fireDate = DateTime.Now.AddSeconds(sec);
		notif.alertBody = body;
		notif.soundName = LocalNotification.defaultSoundName;
		notif.alertAction = Localization.instance.Get("NOTIFICATION_004");
		
		NotificationServices.ScheduleLocalNotification(notif);
	}
	private void PushLocalNotification()
	{
		// Cancelling first keeps repeated pauses from stacking duplicate schedules.
		NotificationServices.CancelAllLocalNotifications();
		//通知OFFなら何もせん。
		if(UnityEngine.PlayerPrefs.GetInt("NortificationDisable")!=0) return;
        
		//花成長
		PushSchedule(1, FlowerGrowSecondFast(), Localization.instance.Get("NOTIFICATION_000"));
		//建設中
		PushSchedule(2, BuildingSecondFast(), Localization.instance.Get("NOTIFICATION_001"));
		//かわいーコン
       PushSchedule(3, 60 * 60 * 24, Localization.instance.Get("NOTIFICATION_003"));
		// With the entry above, reminders fire at 86400 seconds times 1, 2, 3, 7 and 14, all with
		// one text.
		PushSchedule(4, 60 * 60 * 24 * 2, Localization.instance.Get("NOTIFICATION_003"));
		PushSchedule(5, 60 * 60 * 24 * 3, Localization.instance.Get("NOTIFICATION_003"));
		PushSchedule(6, 60 * 60 * 24 * 7, Localization.instance.Get("NOTIFICATION_003"));
		PushSchedule(7, 60 * 60 * 24 * 14, Localization.instance.Get("NOTIFICATION_003"));
	}
	
	//花成長通知
	private long FlowerGrowSecondFast()
	{
		// Returns the smallest positive remaining time among GrowFlower items against server Unix
		// time, or 0 if there are none. Example: remaining 300, -5, 120 skips -5, takes 300, then
		// 120.
		MapObjectPutList.Item[] items = MapObjectPutList.ToArray();
		long Second = 0;
		for(int i=0;i<items.Length;i++){
			if(items[i].state != (int)MapObjectPutList.State.GrowFlower)
				continue;
			
			long secTime = items[i].endTime - (long)MCSystem.GetUnixTimeServerTime();
			if(secTime <= 0)
				continue;
			if(Second == 0){
			}else if(Second < secTime){
				continue;
			}
			
			Second = secTime;
		}
		return Second;
	}
	//建築通知
	private long BuildingSecondFast()
	{
		// Same minimum search, over Building items.
		MapObjectPutList.Item[] items = MapObjectPutList.ToArray();
		
		long Second = 0;
		for(int i=0;i<items.Length;i++){
			if(items[i].state != (int)MapObjectPutList.State.Building)
				continue;
			
			long secTime = items[i].endTime - (long)MCSystem.GetUnixTimeServerTime();
			if(secTime <= 0)
				continue;
			if(Second == 0){
			}else if(Second < secTime){
				continue;
			}
			
			Second = secTime;
		}
		return Second;
	}
	
	/* 通知クリア */
	public static void ClearNotification()
	{
		// Only the clear call is guarded by the count; ClearBadge runs every time.
		if(NotificationServices.localNotificationCount > 0)
			NotificationServices.ClearLocalNotifications();
			LocalNotificationPlugin.ClearBadge();
	}

	bool AppCloseCheck(){
		System.DateTime dt1970 = new System.DateTime(1970,1,1,0,0,0,System.DateTimeKind.Utc);
		double serverTime = (System.DateTime.UtcNow - dt1970).TotalSeconds;
		
		double pop;
		// The localized value is read as a Unix-seconds cutoff. If it fails to parse, pop stays 0,
		// any current time exceeds it, and the method returns true, so notifications are cleared.
		double.TryParse(Localization.instance.Get("NOTIFICATION_006"),out pop);
		Debug.LogError(pop);
		Debug.LogError(serverTime);
		Debug.LogError("Unixtimestamp UtcNow:"+ System.DateTime.UtcNow);
		if(serverTime > pop){
			return true;
		}
		return false;
	}
}
