// Stand-in for UnityEngine.NotificationServices (iOS notifications: scheduled ones kept in a list; no push token).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>iOS notifications: scheduled local notifications are kept in a list; none is delivered and push is never registered.</summary>
	public static class NotificationServices
	{
		static readonly List<LocalNotification> scheduled = new List<LocalNotification>();
		static readonly List<LocalNotification> received = new List<LocalNotification>();

		/// <summary>The push token: none, since the device never registers for push.</summary>
		public static byte[] deviceToken
		{
			get { return null; }
		}

		/// <summary>The push registration error: none, since registration never happens.</summary>
		public static string registrationError
		{
			get { return null; }
		}

		public static LocalNotification[] scheduledLocalNotifications
		{
			get { return scheduled.ToArray(); }
		}

		public static int localNotificationCount
		{
			get { return received.Count; }
		}

		public static void ScheduleLocalNotification(LocalNotification notification)
		{
			scheduled.Add(notification);
		}

		/// <summary>Shows it now: the app is in front, so it arrives as received.</summary>
		public static void PresentLocalNotificationNow(LocalNotification notification)
		{
			received.Add(notification);
		}

		public static void CancelAllLocalNotifications()
		{
			scheduled.Clear();
		}

		public static void ClearLocalNotifications()
		{
			received.Clear();
		}
	}
}
