// Stand-in for UnityEngine.LocalNotification (an iOS local notification: its fields are kept).
using System;

namespace UnityEngine
{
	/// <summary>An iOS local notification: what to show and when.</summary>
	public sealed class LocalNotification
	{
		public DateTime fireDate { get; set; }

		public string alertBody { get; set; }

		public string alertAction { get; set; }

		public int applicationIconBadgeNumber { get; set; }

		public string soundName { get; set; }

		/// <summary>The name iOS gives its default notification sound.</summary>
		public static string defaultSoundName
		{
			get { return "UILocalNotificationDefaultSoundName"; }
		}
	}
}
